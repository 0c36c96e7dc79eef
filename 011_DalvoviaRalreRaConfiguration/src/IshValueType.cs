namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The form in which a field value is given or returned.</summary>
   public enum IshValueType
   {
      /// <summary>No value type.</summary>
      none,

      /// <summary>The value (label) of the field.</summary>
      value,

      /// <summary>The element name of the field value.</summary>
      element,

      /// <summary>The database id of the field value.</summary>
      id,

      /// <summary>The label of the field value.</summary>
      label
   }
}
