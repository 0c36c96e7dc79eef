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

      /// <summary>The CardList field type.</summary>
      CardList,

      /// <summary>The DataTime field type.</summary>
      DataTime,

      /// <summary>The DateTime field type.</summary>
      DateTime,

      /// <summary>The Derived field type.</summary>
      Derived,

      /// <summary>The FilePath field type.</summary>
      FilePath,

      /// <summary>The Folder field type.</summary>
      Folder,

      /// <summary>The LovElement field type.</summary>
      LovElement,

      /// <summary>The MultiCard field type.</summary>
      MultiCard,

      /// <summary>The MultiLineString field type.</summary>
      MultiLineString,

      /// <summary>The MultilingualString field type.</summary>
      MultilingualString,

      /// <summary>The SimpleString field type.</summary>
      SimpleString,

      /// <summary>The TextPlain field type.</summary>
      TextPlain,

      /// <summary>The TextXml field type.</summary>
      TextXml,

      /// <summary>The WideString field type.</summary>
      WideString,

      /// <summary>The FTList field type.</summary>
      FTList,

      /// <summary>A field holding card types.</summary>
      CardTypes,

      /// <summary>A field holding status types.</summary>
      StatusTypes,

      /// <summary>A field holding user types.</summary>
      UserTypes,

      /// <summary>A field with several references.</summary>
      MultiReference,

      /// <summary>A field with a reference.</summary>
      Reference,

      /// <summary>A table field.</summary>
      Table,

      /// <summary>An illustration field.</summary>
      Illustration,

      /// <summary>A link field.</summary>
      Link
   }
}
