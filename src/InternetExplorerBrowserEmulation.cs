/*
 * Sets or removes the per-executable FEATURE_BROWSER_EMULATION value under the current user's
 * hive, which Internet Explorer's embedded browser reads to pick its rendering mode for this
 * program. The public method maps a major version number to the registry code and reports whether
 * the write went through.
 */
using System;
using System.IO;
using System.Security;
using Microsoft.Win32;

namespace selnevex.Games.TicTacToe
{
   public class InternetExplorerBrowserEmulation
   {
      private const string InternetExplorerRootKey = @"Software\Microsoft\Internet Explorer";

      private const string BrowserEmulationKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

      /// <summary>
      /// BrowserEmulationVersion defines value types for the Browser Emulation registry keys.
      /// </summary>
      /// <remarks>
      /// See registry key settings under HKEY_CURRENT_USER hive at
      /// "Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION" on target system.
      /// </remarks>
      private enum BrowserEmulationVersion
      {
         Default = 0,
         Version7 = 7000,
         Version8 = 8000,
         Version9 = 9000,
         Version10 = 10000,
         Version11 = 11000,
         Version11Edge = 11001
      }

      /// <summary>
      /// Opens the existing key for writing; if the key does not exist, nothing is created and
      /// false is returned. Security and access errors are caught and also give false.
      /// </summary>
      private static bool SetBrowserEmulationVersion(BrowserEmulationVersion browserEmulationVersion)
      {
         var result = false;

         try
         {
            using (var regKey = Registry.CurrentUser.OpenSubKey(BrowserEmulationKey, true))
            {
               if (regKey != null)
               {
                  // Element 0 of the command-line arguments is the program path; only its file
                  // name is kept as the value name.
                  var fileName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
                  if (browserEmulationVersion != BrowserEmulationVersion.Default)
                  {
                     // if it's a valid value, update or create the value
                     regKey.SetValue(fileName, (int)browserEmulationVersion, RegistryValueKind.DWord);
                  }
                  else
                  {
                     // otherwise, remove the existing value
                     regKey.DeleteValue(fileName, false);
                  }

                  result = true;
               }
            }
         }
         catch (SecurityException)
         {
         }
         catch (UnauthorizedAccessException)
         {
         }

         return result;
      }

      /// <summary>
      /// Anything above 11 maps to 11001, 8 to 11 map to their own codes, and every other value,
      /// including 0 or negatives, maps to 7000. Example: 12 gives Version11Edge, 5 gives Version7.
      /// </summary>
      public static bool SetBrowserEmulationVersion(Int32 ieVersion)
      {
         BrowserEmulationVersion browserEmulationVersion;
       
         if (ieVersion > 11)
         {
            browserEmulationVersion = BrowserEmulationVersion.Version11Edge;
         }
         else
         {
            switch (ieVersion)
            {
               case 11:
                  browserEmulationVersion = BrowserEmulationVersion.Version11;
                  break;
               case 10:
                  browserEmulationVersion = BrowserEmulationVersion.Version10;
                  break;
               case 9:
                  browserEmulationVersion = BrowserEmulationVersion.Version9;
                  break;
               case 8:
                  browserEmulationVersion = BrowserEmulationVersion.Version8;
                  break;
               default:
                  browserEmulationVersion = BrowserEmulationVersion.Version7;
                  break;
            }
         }

         return SetBrowserEmulationVersion(browserEmulationVersion);
      }
   }
}
