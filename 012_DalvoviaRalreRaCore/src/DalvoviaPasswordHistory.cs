/*
 * Keeps a queue of previous password hashes, capped at the configured history capacity, and drops
 * the oldest entries first when the cap is exceeded.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Core
{
    public class DalvoviaPasswordHistory
    {
        private long _passwordHistoryCapacity;

        public Queue<string> List { get; private set; }

        public DalvoviaPasswordHistory(DalvoviaPasswordSettings dalvoviaPasswordSettings, Queue<string> passwordHistoryList)
        {
            _passwordHistoryCapacity = dalvoviaPasswordSettings.PasswordHistoryCapacity;
            // The given queue is used as is, not copied, and is trimmed at once. Example: with
            // capacity 3, five stored hashes lose the two oldest.
            if (passwordHistoryList != null)
            {
                List = passwordHistoryList;
            }
            else
            {
                List = new Queue<string>();
            }
            CheckPasswordHistoryCapacity();
        }

        public bool Contains(string encryptedPassword)
        {
            // With capacity zero, reuse checking is off.
            if (_passwordHistoryCapacity == 0)
            {
                return false;
            }
            if (List.Count == 0)
            {
                return false;
            }
            return List.Contains(encryptedPassword);
        }

        public void Add(string newEncryptedPassword)
        {
            // With capacity zero, the history is replaced by an empty queue instead of growing.
            if (_passwordHistoryCapacity == 0)
            {
                List = new Queue<string>();
            }
            else
            {
                List.Enqueue(newEncryptedPassword);
                CheckPasswordHistoryCapacity();
            }
        }

        private void CheckPasswordHistoryCapacity()
        {
            while ((List.Count > _passwordHistoryCapacity))
            {
                List.Dequeue();
            }

        }
    }//end DalvoviaPasswordHistory
}//end namespace
