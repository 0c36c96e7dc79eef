namespace Dalvovia.RalreRa.Configuration
{
   /// <summary>The card types; each member name is the card type element stored in the database.</summary>
   public enum CardTypeElement
   {
      /// <summary>No or an unknown card type.</summary>
      None,

      /// <summary>The CTMAP card type.</summary>
      CTMAP,

      /// <summary>The CTMAPV card type.</summary>
      CTMAPV,

      /// <summary>The CTMAPL card type.</summary>
      CTMAPL,

      /// <summary>The CTLIB card type.</summary>
      CTLIB,

      /// <summary>The CTLIBV card type.</summary>
      CTLIBV,

      /// <summary>The CTLIBL card type.</summary>
      CTLIBL,

      /// <summary>The CTMASTER card type.</summary>
      CTMASTER,

      /// <summary>The CTMASTERV card type.</summary>
      CTMASTERV,

      /// <summary>The CTMASTERL card type.</summary>
      CTMASTERL,

      /// <summary>The CTREUSEOBJ card type.</summary>
      CTREUSEOBJ,

      /// <summary>The CTREUSEOBJV card type.</summary>
      CTREUSEOBJV,

      /// <summary>The CTREUSEOBJL card type.</summary>
      CTREUSEOBJL,

      /// <summary>The CTTEMPLATE card type.</summary>
      CTTEMPLATE,

      /// <summary>The CTTEMPLATEV card type.</summary>
      CTTEMPLATEV,

      /// <summary>The CTTEMPLATEL card type.</summary>
      CTTEMPLATEL,

      /// <summary>The CTIMG card type.</summary>
      CTIMG,

      /// <summary>The CTIMGV card type.</summary>
      CTIMGV,

      /// <summary>The CTIMGL card type.</summary>
      CTIMGL,

      /// <summary>The CTPUBLICATION card type.</summary>
      CTPUBLICATION,

      /// <summary>The CTPUBLICATIONV card type.</summary>
      CTPUBLICATIONV,

      /// <summary>The CTBASELINE card type.</summary>
      CTBASELINE,

      /// <summary>The CTOUTPUTFORMAT card type.</summary>
      CTOUTPUTFORMAT,

      /// <summary>The CTPUBLICATIONOUTPUT card type.</summary>
      CTPUBLICATIONOUTPUT,

      /// <summary>The CTCONFIGURATION card type.</summary>
      CTCONFIGURATION,

      /// <summary>The CTDOCMAP card type.</summary>
      CTDOCMAP,

      /// <summary>The CTINBOXCONFIGURATION card type.</summary>
      CTINBOXCONFIGURATION,

      /// <summary>The CTREUSEOBJCONFIGURATION card type.</summary>
      CTREUSEOBJCONFIGURATION,

      /// <summary>The CTTRANSLATIONCONFIGURATION card type.</summary>
      CTTRANSLATIONCONFIGURATION,

      /// <summary>The USER card type.</summary>
      USER,

      /// <summary>The CTUSERGROUP card type.</summary>
      CTUSERGROUP,

      /// <summary>The CTUSERROLE card type.</summary>
      CTUSERROLE,

      /// <summary>The EDT card type.</summary>
      EDT,

      /// <summary>The ELECTRONIC_DOCUMENT card type.</summary>
      ELECTRONIC_DOCUMENT,

      /// <summary>The CTTRANSJOB card type.</summary>
      CTTRANSJOB,

      /// <summary>The CTANNOTATIONINTERNAL card type.</summary>
      CTANNOTATIONINTERNAL,

      /// <summary>The CTANNOTATIONINTERNALREPLY card type.</summary>
      CTANNOTATIONINTERNALREPLY,

      /// <summary>The CTPROJECT card type.</summary>
      CTPROJECT,

      /// <summary>The CTPROJECTASSIGNEE card type.</summary>
      CTPROJECTASSIGNEE,

      /// <summary>The Effectivity card type.</summary>
      Effectivity,

      /// <summary>The Language card type.</summary>
      Language,

      /// <summary>The Life card type.</summary>
      Life,

      /// <summary>The Revision card type.</summary>
      Revision,

      /// <summary>The Source card type.</summary>
      Source,

      /// <summary>The Target card type.</summary>
      Target
   }
}
