/*
 * Pairs a display text with an integer value, starting as an empty string and zero, through plain
 * read-write properties.
 */
using System;
using System.Windows.Forms;

namespace WeatherGrabber {
  class TimeInterval {

    string text;
    int val;
    
    public TimeInterval() {
      text = "";
      val = 0;
    }

    public String Text {
      get {
        return text;
      }
      set {
        text = value;
      }
    }
    public int Value {
      get {
        return val;
      }
      set {
        val = value;
      }
    }

  }

}
