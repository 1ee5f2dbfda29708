/*
 * Holds the last temperature, feels-like reading and location as strings, each empty until set.
 * SaveValues copies them into the LastTemp, LastFeels and LastLoc settings in memory; they reach
 * the file only when SaveSettings is later called.
 */
using System;

namespace WeatherGrabber {
  public class WeatherObject {

    String temperature;
    String feelsLike;
    String location;

    public WeatherObject() {
      temperature = string.Empty;
      feelsLike = string.Empty;
      location = string.Empty;
    }

    public void SaveValues() {
      
      // Each call adds the setting if it is absent or overwrites its value.
      SettingsHandler.SetSetting("LastTemp", temperature);
      SettingsHandler.SetSetting("LastFeels", feelsLike);
      SettingsHandler.SetSetting("LastLoc", location);
    }

    public String Temperature {
      get {
        return temperature;
      }
      set { 
        temperature = value;
      }
    }

    public String FeelsLike {
      get {
        return feelsLike;
      }
      set {
        feelsLike = value;
      }
    }
    
    public String Location {
      get {
        return location;
      }
      set {
        location = value;
      }
    }
  }
}
