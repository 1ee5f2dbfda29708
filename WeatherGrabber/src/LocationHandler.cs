using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Xml.Xsl;
using System;

namespace WeatherGrabber {
  /// <summary>
  /// Static store of saved places kept as one XML-backed DataSet; Initialize must run before any
  /// other member.
  /// </summary>
  public class LocationHandler {

    private static System.String appPath, fileName;
    private static System.Data.DataSet locations;

    public LocationHandler() {
    }

    public static void Initialize(System.String FileName, System.String path) {

      // The file path is the given folder joined to the file name with a backslash, so the folder
      // should not end in one.
      appPath = path + "\\" + FileName;
      fileName = FileName;
      locations = new System.Data.DataSet("LocationHandler"); 

    }

    public static void LoadLocations() {

      try {
        locations.ReadXml(appPath);

        //set primary key on ID
        DataColumn[] PrimaryKeyColumns = new DataColumn[1];
        // ReadXml does not restore the key, so ID is made the primary key again; Rows.Find in
        // DeleteLocation depends on it.
        PrimaryKeyColumns[0] = locations.Tables[0].Columns["ID"];
        locations.Tables[0].PrimaryKey = PrimaryKeyColumns;
        
      } catch {
        // Any read failure, including a missing file, replaces the data with an empty Location
        // table before the exception reaches the caller.
        BuildLocTable();
        throw new Exception("No locations detected, please add a new location");
      } 
    }

    public static void SaveLocations() {

      //save xml doc
      locations.WriteXml(appPath);

    }

    public static void AddLocation(string city, string id) {

      DataRow newRow = locations.Tables["Location"].NewRow();
      //set fields for new row
      newRow["CITY"] = city;
      // Both CITY and ID are unique in a freshly built table, so a repeated city also lands in the
      // catch below.
      newRow["ID"] = id;

      try {
        //insert into table
        locations.Tables["Location"].Rows.Add(newRow);
      } catch {
        // Any failure on Add is reported as a duplicate, whatever its actual cause.
        throw new Exception("Location already exists");
      }

    }

    public static void DeleteLocation(string ID) {

      try {
        //find row in the Location
        DataRow delRow = locations.Tables["Location"].Rows.Find(ID);
        // Find returns null when no row matches, and Remove then throws, so an unknown ID ends in
        // the catch below.
        locations.Tables["Location"].Rows.Remove(delRow);

      } catch {
        throw new Exception("Location not found");
      }


    }
    /// <summary>
    /// Sets up the data table for locations.
    /// </summary>
    private static void BuildLocTable() {

      locations = new System.Data.DataSet("LocationHandler");

      // Declare DataTable and DataColumn variables.
      DataTable locTable;
      DataColumn column;

      // Create new DataTable instance.
      locTable = new DataTable("Location");

      // Create an array for DataColumn objects.
      DataColumn[] PrimaryKeyColumns = new DataColumn[1];

      // Create new DataColumn, set DataType,
      // ColumnName and add to DataTable.    
      column = new DataColumn("CITY", System.Type.GetType("System.String"));
      //set unique for primary key
      column.Unique = true;
      locTable.Columns.Add(column);

      // Create second column.
      column = new DataColumn("ID", System.Type.GetType("System.String"));
      //set unique for primary key
      column.Unique = true;
      locTable.Columns.Add(column);

      // Make the ID column the primary key column.
      PrimaryKeyColumns[0] = locTable.Columns["ID"];
      locTable.PrimaryKey = PrimaryKeyColumns;

      // Add the DataTable to the DataSet.
      locations.Tables.Add(locTable);     
    }

    public static System.Data.DataSet GetDataSet() {

      // Callers get a copy, so edits to it never reach the stored locations or the saved file.
      return locations.Copy();
    }

    public static Boolean IsEmpty() {
      
      // Assumes a Location table exists, which holds after a load or after BuildLocTable.
      if (locations.Tables["Location"].Rows.Count == 0)
        return true;
      else
        return false;

    }
  }



}
