/*
 * Value type that names an operation by a string; plugin engines compare it against the predefined
 * actions to decide whether they may run.
 */
namespace Dalvovia.RalreRa.Plugins.Host
{    
    public struct CurrentAction
    {
        private readonly string _value;

        private CurrentAction(string action)
        {
            _value = action;
        }

        /// <summary>
        /// Default instance whose string is null, so its ToString returns null.
        /// </summary>
        public static readonly CurrentAction Empty;
        public override string ToString()
        {
            return _value;
        }

        /// <summary>
        /// Each property builds a new instance, and struct equality compares the wrapped string, so
        /// CurrentAction.Delete equals any other Delete instance.
        /// </summary>
        public static CurrentAction Create => new CurrentAction("Create");
        public static CurrentAction CreateTranslation => new CurrentAction("CreateTranslation");
        public static CurrentAction Update => new CurrentAction("Update");
        public static CurrentAction Delete => new CurrentAction("Delete");
        public static CurrentAction CheckIn => new CurrentAction("Checkin");
        public static CurrentAction SetMetadata => new CurrentAction("SetMetadata");
        public static CurrentAction CheckOut => new CurrentAction("CheckOut");
        public static CurrentAction UndoCheckOut => new CurrentAction("UndoCheckOut");
        public static CurrentAction Copy => new CurrentAction("Copy");
        public static CurrentAction Freeze => new CurrentAction("Freeze");
        public static CurrentAction Unfreeze => new CurrentAction("Unfreeze");
        public static CurrentAction Cleanup => new CurrentAction("Cleanup");
    }
}
