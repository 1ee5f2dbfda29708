/*
 * Keeps application settings as name/value rows in the "Settings" table of a static DataSet that
 * is read from and written to an XML file. Initialize must run first to set the path and create
 * the DataSet, and LoadSettings must fill it before GetSetting or SetSetting touch the table.
 * Changes stay in memory until SaveSettings writes the whole DataSet back.
 */
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Xml.Xsl;
using System.IO;
using System;

namespace WeatherGrabber {
  public class SettingsHandler {

    private static System.String appPath, fileName;
    private static System.Data.DataSet appSettings;
    private static DataView dv;

    public static void Initialize(System.String FileName, System.String path) {

      // The folder and file name are joined with a backslash, so "C:\App" and "settings.xml" give
      // "C:\App\settings.xml".
      appPath = path + "\\" + FileName;
      fileName = FileName;
      appSettings = new System.Data.DataSet("SettingsHandler"); 

    }

    public static void LoadSettings() {

      try{
        // Any read failure, not only a missing file, is reported as FileNotFoundException.
        appSettings.ReadXml(appPath);  
      } catch {
        throw new FileNotFoundException("Settings.xml was not found.  Visit www.weather-tools.example to download a copy of settings.xml");        
      }
    }

    public static void SaveSettings() {

      //save xml doc
      appSettings.WriteXml(appPath);

    }

    public static string GetSetting(string settingName) {

      string returnVal = null;
      dv = appSettings.Tables["Settings"].DefaultView;
      // Single quotes are doubled so the name stays one filter literal, e.g. O'Hare becomes
      // Name='O''Hare'; a null name filters on an empty name.
      dv.RowFilter = "Name='" + (settingName ?? string.Empty).Replace("'", "''") + "'";

      if (dv.Count > 0) {
        returnVal = (string)dv[0].Row["Value"];
      } else {
        // A missing setting yields an empty string rather than null, so callers can call Equals on
        // the result.
        returnVal = string.Empty;
      }

      dv = null;
      return returnVal;

    }

    public static void SetSetting(string settingName, string settingValue) {

      dv = appSettings.Tables["Settings"].DefaultView;
      dv.RowFilter = "Name='" + (settingName ?? string.Empty).Replace("'", "''") + "'";

      if (dv.Count > 0) {
        // Only the first matching row is changed if several share the name.
        dv[0].Row["Value"] = settingValue;
      } else {

        //make a new row
        DataRow dr = appSettings.Tables["Settings"].NewRow();
        // The new row stores the name as given, not the escaped filter text.
        dr["Name"] = settingName;
        dr["Value"] = settingValue;

        //add it to the table
        appSettings.Tables["Settings"].Rows.Add(dr);
        dr = null;

      }

      //cleanup
      dv = null;

    }
  }
}
