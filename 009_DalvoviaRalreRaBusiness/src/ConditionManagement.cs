/*
 * A BusinessClass for condition management that adds no fields of its own and declines to supply
 * an ISH type definition.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business {

   /// <summary>
   /// Represents the business layer transactional object of the Contentmanager
   /// used for condition management.
   /// </summary>
   public class ConditionManagement : BusinessClass {
      #region Constructor
      /// <summary>
      /// Simple initializer
      /// </summary>
      public ConditionManagement()
          : base() {
      }
      #endregion

      #region Base Class Implements
      /// <summary>
      /// Returns a new empty list for every crud mode, so this class contributes no system fields.
      /// </summary>
      protected override List<string> InitializeSystemFields(crudMode crudMode) {
         return new List<string>();
      }
      internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging) {
         // Always throws, naming the runtime type, so the message shows a subclass's name when one
         // is used.
         throw new NotImplementedException("IshType definition is not applicable to type " + this.GetType().Name);
      }
      #endregion
   }
}
