  /// <summary>
  /// Builds output as nested elements with string attributes, between document begin and end.
  /// </summary>
  interface IOutputWriter 
  { 
    void BeginDocument ();

      void BeginElement (string elementName); 

      void WriteAttribute (string attributeName, string value); 

      void EndElement (); 

      void EndDocument ();
  }
