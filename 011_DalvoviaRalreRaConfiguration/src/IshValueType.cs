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

      /// <summary>The value given as CardValueId.</summary>
      CardValueId,

      /// <summary>The value given as Code.</summary>
      Code,

      /// <summary>The value given as DatabaseId.</summary>
      DatabaseId,

      /// <summary>The value given as ExternalValue.</summary>
      ExternalValue,

      /// <summary>The value given as ISHElement.</summary>
      ISHElement,

      /// <summary>The value given as Instance.</summary>
      Instance,

      /// <summary>The value given as IshRef.</summary>
      IshRef,

      /// <summary>The value given as NotDefined.</summary>
      NotDefined,

      /// <summary>The value given as ObjectString.</summary>
      ObjectString,

      /// <summary>The value given as PlainValue.</summary>
      PlainValue,

      /// <summary>The value given as ResolvedValue.</summary>
      ResolvedValue,

      /// <summary>The value given as Rootword.</summary>
      Rootword,

      /// <summary>The value given as String.</summary>
      String,

      /// <summary>The value given as Undefined.</summary>
      Undefined,

      /// <summary>The value given as UniqueKey.</summary>
      UniqueKey,

      /// <summary>The same as value.</summary>
      Value = value,

      /// <summary>The same as element.</summary>
      Element = element,

      /// <summary>The same as id.</summary>
      Id = id,

      /// <summary>The same as label.</summary>
      Label = label
   }
}
