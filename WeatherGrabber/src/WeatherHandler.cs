/*
 * Downloads weather XML for one location, turns it into an HTML page with an XSLT stylesheet, and
 * records the current readings. The constructor builds the html and xsl folder paths and the four
 * feed URLs through SetLocation. Each Write method picks the unit from settings and passes a page
 * path, stylesheet path and URL to GetXML, which applies proxy settings, loads the reply,
 * transforms it, and for the current-conditions page hands the document to SaveCurValues.
 * SettingsHandler must be initialized and loaded before any Write call, since every fetch reads
 * settings.
 */
using System.Xml;
using System.Xml.Xsl;
using System.Net;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System;
using System.IO;

namespace WeatherGrabber {
  public class WeatherHandler {

    private string CC;
    private string DAYF;
    private string DAYD;
    private string HBHF;
    private string UNIT;
    private string location;
    private string htmlPath;
    private string xslPath;

    private XmlDocument doc;
    private XslTransform trans;
    private WeatherObject wobj;

    public WeatherHandler(string path, string loc) {

      doc = new XmlDocument();
      trans = new XslTransform();
      wobj = new WeatherObject();
      location = loc;
      htmlPath = path + @"\html\";
      // Stylesheets are looked up in an xsl folder under the html folder.
      xslPath = htmlPath + @"\xsl\";
      SetLocation(loc);

    }

    private void GetXML(String htmlName, String xslName, String query) {

      XmlTextWriter writer = null;

      //create a request for the url specified above
      WebResponse wResponse = null;
      Stream stream = null;
      WebRequest myWebRequest = null;
      XmlTextReader textReader = null;

      myWebRequest = WebRequest.Create(query);

      // The proxy is used only when the setting is exactly "true"; any other value, including
      // empty, means a direct request.
      if (SettingsHandler.GetSetting("UseProxy").Equals("true")) {

        //setup proxy information
        string sHost = SettingsHandler.GetSetting("ProxyHost");
        string sUser = SettingsHandler.GetSetting("ProxyUser");
        string sPass = SettingsHandler.GetSetting("ProxyPass");
        // ProxyPort must parse as an integer, otherwise FormatException is thrown before any
        // request is sent.
        int iPort = int.Parse(SettingsHandler.GetSetting("ProxyPort"));

        WebProxy webProxy;
        //setup the proxy
        webProxy = new WebProxy(sHost, iPort);

        // Credentials are attached when either the user or the password is non-empty.
        if (!sUser.Equals(string.Empty) || !sPass.Equals(string.Empty)) {
          //set credentials if available
          webProxy.Credentials = new NetworkCredential(sUser, sPass);
        }

        //use the proxy in the web request
        myWebRequest.Proxy = webProxy;

      }

      try {
        //get the response for the web request
        wResponse = myWebRequest.GetResponse(); 

        //get the stream from the response
        stream = wResponse.GetResponseStream();      
        textReader = new XmlTextReader(stream);
        textReader.XmlResolver = null;
        // With no resolver, neither the reader nor the document fetches external DTDs or entities
        // named in the reply.
        doc.XmlResolver = null;

        doc.Load(textReader);

        // The stylesheet is reloaded on each call because one XslTransform serves all four pages.
        trans.Load(xslName);

        writer = new XmlTextWriter(htmlName, null);
        trans.Transform(doc, null, writer);  

        writer.Flush();
      }
      finally {
        // Closed when a reply or stylesheet fails too, so no page or connection stays open.
        if (writer != null)
          writer.Close();  
        if (stream != null)
          stream.Close();
        if (wResponse != null)
          wResponse.Close();
      }

      // Only the current-conditions page, matched by its full output path, updates the saved
      // readings; other pages leave them as they were.
      if (htmlName.Equals(htmlPath + "cc.html")) {
        SaveCurValues(doc);
      }

      //cleanup
      writer = null;
      stream = null;
      wResponse = null;

    }

    private void SaveCurValues(XmlDocument doc) {

      // A reply without a current reading, such as an error document, keeps the last one.
      if (doc.SelectSingleNode("/weather/cc/tmp") == null || doc.SelectSingleNode("/weather/cc/flik") == null)
        return;
      // The readings are stored under the location given to the constructor or the Location
      // property.
      wobj.Location = location;
      wobj.Temperature = doc.SelectSingleNode("/weather/cc/tmp").InnerText;
      wobj.FeelsLike = doc.SelectSingleNode("/weather/cc/flik").InnerText;     
      wobj.SaveValues();
    }

    public void SetLocation(string loc) {

      // The URLs differ only in their query; the unit suffix is added by each Write method on
      // every call.
      CC = string.Format(@"http://xoap.weather.com/weather/local/{0}?cc=*", loc);
      DAYF = string.Format(@"http://xoap.weather.com/weather/local/{0}?dayf=10", loc);
      HBHF = string.Format(@"http://xoap.weather.com/weather/local/{0}?hbhf=24", loc);
      DAYD = string.Format(@"http://xoap.weather.com/weather/local/{0}?dayd=10", loc);

    }

    public void WriteCC() {

      // UNIT is recomputed on every call, so a change to UseMetric applies to the next fetch.
      if (SettingsHandler.GetSetting("UseMetric").Equals("true"))
        UNIT = "&unit=m";
      else
        UNIT = "&unit=s";
      GetXML(htmlPath + "cc.html", xslPath + "cc_style.xslt", CC + UNIT);

    }

    public void WriteHourly() {

      if (SettingsHandler.GetSetting("UseMetric").Equals("true"))
        UNIT = "&unit=m";
      else
        UNIT = "&unit=s";
      // The hourly page uses the HBHF feed, the ten-day page DAYF, and the detailed page DAYD.
      GetXML(htmlPath + "hourly.html", xslPath + "hourly_style.xslt", HBHF + UNIT);

    }

    public void WriteTenday() {

      if (SettingsHandler.GetSetting("UseMetric").Equals("true"))
        UNIT = "&unit=m";
      else
        UNIT = "&unit=s";
      GetXML(htmlPath + "tenday.html", xslPath + "tenday_style.xslt", DAYF + UNIT);

    }

    public void WriteDetailed() {

      if (SettingsHandler.GetSetting("UseMetric").Equals("true"))
        UNIT = "&unit=m";
      else
        UNIT = "&unit=s";
      GetXML(htmlPath + "detailed.html", xslPath + "detailed_style.xslt", DAYD + UNIT);

    }

    public string GetTemp() {

      return wobj.Temperature;

    } 

    public string GetFeelsLike() {

      return wobj.FeelsLike;

    }

    /// <summary>
    /// These setters change only the in-memory readings; they reach settings only when SaveValues
    /// runs.
    /// </summary>
    public void SetTemp(string temp) {

      wobj.Temperature = temp;
    }

    public void SetFeelsLike(string flik) {

      wobj.FeelsLike = flik;
    }
  
    public string Unit {

      get {
        return UNIT;
      }
      set {
        UNIT = value;
      }
    }

    public string Location {
      get {
        return location;
      }
      set {
        // Changing the name does not change the URLs, which are rebuilt only by SetLocation.
        location = value;
      }
    }
    public String GetCC() {
      // The URL is returned without the unit suffix.
      return CC;
    }
  }

}
