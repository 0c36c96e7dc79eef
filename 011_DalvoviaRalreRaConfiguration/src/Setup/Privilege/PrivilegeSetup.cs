/*
 * Loads the privileges each user role holds into a PrivilegeDefinitions map. Each constructor
 * finds the DPRIVILEGE LOV id, fetches its VPRIVILEGESYSTEMADMINISTRATOR value and grants it to
 * the VUSERROLEADMINISTRATOR role, throwing if that value is not found. It then adds one privilege
 * per row read from the FISHPRIVILEGES field of CTUSERROLE cards. The internal constructor
 * resolves ids through the project configuration, the public one through the supplied LOV and card
 * type setups. Both turn rows into LOVValue objects the same way.
 */
using System.Data;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Configuration.Setup.Privilege
{
    public class PrivilegeSetup : IPrivilegeSetup
    {
        private readonly PrivilegeSetupData _privilegeSetupData;
        /// <summary>
        /// Set only by the internal constructor; the one-argument CreatePrivilegesDefinitions reads
        /// it, so that overload is only reached from there.
        /// </summary>
        private readonly IProjectConfiguration _projectConfiguration;

        public PrivilegeDefinitions PrivilegesDefinitions { get; }

        internal PrivilegeSetup(IProjectConfiguration projectConfiguration)
        {
            PrivilegesDefinitions = new PrivilegeDefinitions();
            _projectConfiguration = projectConfiguration;
            _privilegeSetupData = DatabaseFactory.GeneratePrivilegeSetupData(projectConfiguration.DatabaseConfiguration);

            // Looked up first because both privilege queries filter on this LOV id.
            long ishPrivilegeLovId = _projectConfiguration.GetLOVDefinition("DPRIVILEGE").Id;
            DataColumnCollection columns;
            DataRowCollection rows;
            if (DatabaseCommand.ValidateDataSet(_privilegeSetupData.GetPrivilegeLovValue(ishPrivilegeLovId, "VPRIVILEGESYSTEMADMINISTRATOR"), out columns, out rows))
            {
                // Only the first returned row is used.
                var lovValue = CreateLovValue(rows[0], ishPrivilegeLovId);
                // Granted before the per-role rows load; PrivilegeDefinitions.Add merges a later
                // row for the same role into this entry rather than replacing it.
                PrivilegesDefinitions.Add("VUSERROLEADMINISTRATOR", lovValue);
            }
            else
            {
                throw new InvalidObjectException("privilege", "VUSERROLEADMINISTRATOR", "lv", "VUSERROLEADMINISTRATOR");
            }


            CreatePrivilegesDefinitions(ishPrivilegeLovId);
        }

        /// <summary>
        /// For automated testing
        /// </summary>
        public PrivilegeSetup(PrivilegeSetupData privilegeSetupData, ILOVSetup lovSetup, ICardTypeFieldSetup cardTypeFieldSetup)
        {
            PrivilegesDefinitions = new PrivilegeDefinitions();
            _privilegeSetupData = privilegeSetupData;

            // Same sequence as the internal constructor, but the ids come from the supplied
            // setups, so no project configuration is needed.
            long ishPrivilegeLovId = lovSetup.LovDefinitions["DPRIVILEGE"].Id;
            DataColumnCollection columns;
            DataRowCollection rows;
            if (DatabaseCommand.ValidateDataSet(_privilegeSetupData.GetPrivilegeLovValue(ishPrivilegeLovId, "VPRIVILEGESYSTEMADMINISTRATOR"), out columns, out rows))
            {
                var lovValue = CreateLovValue(rows[0], ishPrivilegeLovId);
                PrivilegesDefinitions.Add("VUSERROLEADMINISTRATOR", lovValue);
            }
            else
            {
                throw new InvalidObjectException("privilege", "VUSERROLEADMINISTRATOR", "lv", "VUSERROLEADMINISTRATOR");
            }
            CreatePrivilegesDefinitions(ishPrivilegeLovId, cardTypeFieldSetup);
        }

        private void CreatePrivilegesDefinitions(long privilegeLovId)
        {
            long privilegesFieldId = _projectConfiguration.GetFieldDefinition("FISHPRIVILEGES").Id;
            long userRoleCardTypeId = _projectConfiguration.GetCardType(CardTypeElement.CTUSERROLE).Id;
            DataColumnCollection columns;
            DataRowCollection rows;
            // Without usable rows, only the administrator entry remains.
            if (!DatabaseCommand.ValidateDataSet(_privilegeSetupData.GetPrivileges(userRoleCardTypeId, privilegeLovId, privilegesFieldId), out columns, out rows))
            {
                return;
            }
            foreach (DataRow row in rows)
            {
                // Keyed by the role card's name, which the queries alias as UserRoleId; each row
                // for a role adds one privilege to that role's set.
                string userRoleId = row["UserRoleId"].ToString();
                var lovValue = CreateLovValue(row, privilegeLovId);

                PrivilegesDefinitions.Add(userRoleId, lovValue);
            }
        }
        private void CreatePrivilegesDefinitions(long privilegeLovId, ICardTypeFieldSetup cardTypeFieldSetup)
        {
            // Resolves the field and card type ids from the supplied setup instead of the project
            // configuration; the rest matches the overload above.
            long privilegesFieldId = cardTypeFieldSetup.FieldDefinitions["FISHPRIVILEGES"].Id;
            long userRoleCardTypeId = cardTypeFieldSetup.CardTypeDefinitions[CardTypeElement.CTUSERROLE].Id;
            DataColumnCollection columns;
            DataRowCollection rows;
            if (!DatabaseCommand.ValidateDataSet(_privilegeSetupData.GetPrivileges(userRoleCardTypeId, privilegeLovId, privilegesFieldId), out columns, out rows))
            {
                return;
            }
            foreach (DataRow row in rows)
            {
                string userRoleId = row["UserRoleId"].ToString();
                var lovValue = CreateLovValue(row, privilegeLovId);

                PrivilegesDefinitions.Add(userRoleId, lovValue);
            }
        }

        private static LOVValue CreateLovValue(DataRow privilegeDataRow, long privilegeLovId)
        {
            // Column names match the aliases in PrivilegeSetupData's queries; LOVID is selected
            // there but ignored here in favour of the passed privilegeLovId.
            var id = IshConverter.ToLong("ID", privilegeDataRow["ID"].ToString());
            string element = privilegeDataRow["ELEMENT"].ToString();
            string value = privilegeDataRow["VALUE"].ToString();
            string rootWord = privilegeDataRow["ROOTWORD"].ToString();
            // Each column goes through ToString, so a database null arrives as an empty string
            // before conversion.
            bool isActive = IshConverter.ToBoolean(privilegeDataRow["ISACTIVE"].ToString());
            string description = privilegeDataRow["DESCRIPTION"].ToString();

            return new LOVValue(privilegeLovId, id, element, value, rootWord, isActive, description);
        }
    }
}
