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
      label,

      /// <summary>The value given as Instance.</summary>
      Instance,

      /// <summary>The value given as Rootword.</summary>
      Rootword,

      /// <summary>The value given as ReferenceRepository (ids resolved to tag labels).</summary>
      ReferenceRepository,

      /// <summary>The value given as Repository (ids resolved to tag labels).</summary>
      Repository,

      /// <summary>The value given as TypeUser.</summary>
      TypeUser,

      /// <summary>The value given as ishentity.</summary>
      ishentity,

      /// <summary>The default value.</summary>
      @default,

      /// <summary>The value given as name.</summary>
      name,

      /// <summary>The value given as CommaSeparatedString.</summary>
      CommaSeparatedString,

      /// <summary>The value given as FISHLOV.</summary>
      FISHLOV,

      /// <summary>The value given as FISHPUBLICATION_LOGICALID.</summary>
      FISHPUBLICATION_LOGICALID,

      /// <summary>The value given as Info.</summary>
      Info,

      /// <summary>The value given as LabelValue.</summary>
      LabelValue,

      /// <summary>The value given as its element path.</summary>
      ELMPATH,

      /// <summary>The value as text.</summary>
      Text,

      /// <summary>The value as an expression.</summary>
      Expression,

      /// <summary>The value as a floating-point number.</summary>
      FloatingValue
   }
}
