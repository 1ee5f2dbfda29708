/*
 * Deletes the machine-wide startup entry during uninstall: after the base uninstall finishes, it
 * opens the Run key for writing, removes the named value, swallows any error, then closes both
 * keys.
 */
using System.Collections.Generic;
using System.Configuration.Install;
using Microsoft.Win32;
using System.Collections;  

namespace WG_Custom_actions
{
    /// <summary>
    /// Marks this class so installer tools run it.
    /// </summary>
    [System.ComponentModel.RunInstallerAttribute(true)]
    public class WeatherUninstall : System.Configuration.Install.Installer
    {
        #region Constructor
        public WeatherUninstall()
        {
        }
        #endregion Constructor

        #region Public Methods
        

        // This is where all the action happens
        public override void Uninstall(IDictionary mySavedState)
        {
            base.Uninstall(mySavedState);

            RegistryKey rkLocalMachine = Registry.LocalMachine;
            // The second argument opens the key writable, which deleting a value requires.
            RegistryKey rkAutoRun = rkLocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
            try
            {

                // This overload throws when the value is absent, so the empty catch lets uninstall
                // continue anyway.
                rkAutoRun.DeleteValue("WeatherGrabber");

            }
            catch { }
            finally
            {

                rkAutoRun.Close();
                rkLocalMachine.Close();
            }    

        }
        #endregion
    }
}
