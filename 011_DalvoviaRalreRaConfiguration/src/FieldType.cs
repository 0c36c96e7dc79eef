namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The type of a field definition.</summary>
   public enum FieldType
   {
      /// <summary>Text (STRING).</summary>
      Text,

      /// <summary>Number.</summary>
      Number,

      /// <summary>Date.</summary>
      Date,

      /// <summary>Long text (LONG).</summary>
      LongText,

      /// <summary>Card.</summary>
      Card,

      /// <summary>Card reference.</summary>
      CardReference,

      /// <summary>List of values (DOMAIN).</summary>
      LOV,

      /// <summary>Multilingual text (ML_STRING).</summary>
      MLText,

      /// <summary>Document.</summary>
      Document,

      /// <summary>The Blob field type.</summary>
      Blob,

      /// <summary>The Boolean field type.</summary>
      Boolean,

      /// <summary>The Derived field type.</summary>
      Derived,

      /// <summary>The TextPlain field type.</summary>
      TextPlain,

      /// <summary>The TextXml field type.</summary>
      TextXml,

      /// <summary>The WideString field type.</summary>
      WideString,

      /// <summary>A field holding card types.</summary>
      CardTypes,

      /// <summary>A field holding status types.</summary>
      StatusTypes,

      /// <summary>A field holding user types.</summary>
      UserTypes,

      /// <summary>A table field.</summary>
      Table,

      /// <summary>An illustration field.</summary>
      Illustration,

      /// <summary>A link field.</summary>
      Link
   }
}
