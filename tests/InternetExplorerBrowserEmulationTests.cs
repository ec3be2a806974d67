/*
 * Checks that SetBrowserEmulationVersion fails while the current user's FEATURE_BROWSER_EMULATION
 * key is missing, and that once the test creates the key, it stores the expected value under the
 * executable's file name for each version.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace selnevex.Games.TicTacToe.Tests
{
   public class InternetExplorerBrowserEmulationTests
   {
      private const String BrowserEmulationKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

      [Fact]
      public void SetBrowserEmulationVersionWritesTheValueOnlyUnderAnExistingKey()
      {
         // The key must be absent here, so the false result comes from the missing key.
         Assert.Null(Registry.CurrentUser.OpenSubKey(BrowserEmulationKey));
         Assert.False(InternetExplorerBrowserEmulation.SetBrowserEmulationVersion(11));

         // The test makes the key and removes, at the end, the highest part of it that it made.
         var made = BrowserEmulationKey;

         // Walks up from the full path while the parent is missing, which leaves made as the
         // topmost key that CreateSubKey will create.
         while (Registry.CurrentUser.OpenSubKey(made.Substring(0, made.LastIndexOf('\\'))) == null)
         {
            made = made.Substring(0, made.LastIndexOf('\\'));
         }

         Registry.CurrentUser.CreateSubKey(BrowserEmulationKey).Close();

         try
         {
            var fileName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);

            // Each pair is a requested version and the value the key should then hold.
            foreach (var version in new[] { new[] { 12, 11001 }, new[] { 11, 11000 }, new[] { 0, 7000 } })
            {
               Assert.True(InternetExplorerBrowserEmulation.SetBrowserEmulationVersion(version[0]));

               using (var key = Registry.CurrentUser.OpenSubKey(BrowserEmulationKey))
               {
                  Assert.Equal(version[1], key.GetValue(fileName));
               }
            }
         }
         finally
         {
            Registry.CurrentUser.DeleteSubKeyTree(made);
         }
      }
   }
}
