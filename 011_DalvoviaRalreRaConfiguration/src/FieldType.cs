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
      Document
   }
}
