/*
 * Runs Updater against an update list in a temporary folder, reached through a file URL saved as
 * UpdateUrl. CheckUpdate gives "0" when both versions match the list, "APK:38" for an older driver
 * and "" when the list can't be read; CheckUpdateStatus downloads the APK and records its version.
 * AppSettings.xml is restored in finally.
 */
using AutoUpdater.Base;
using MiteRex.Base;
using System;
using System.IO;
using Xunit;

public class UpdaterTests
{
    [Fact]
    public void NewerPackagesAreFoundDownloadedAndRecorded()
    {
        string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppSettings.xml");
        string shipped = File.ReadAllText(settings);
        string server = Path.Combine(Path.GetTempPath(), "update-server-" + Guid.NewGuid());
        string downloaded = Path.Combine(System.Windows.Forms.Application.StartupPath, "DownLoadFiles", "FanManager.apk");
        Directory.CreateDirectory(server);
        File.WriteAllText(Path.Combine(server, "list.xml"),
            "<UpdateList><Package Name=\"APK\" Version=\"38\" File=\"packages/driver.apk\" /><Package Name=\"OTA\" Version=\"1.2\" File=\"ota.zip\" /></UpdateList>");
        Directory.CreateDirectory(Path.Combine(server, "packages"));
        File.WriteAllText(Path.Combine(server, "packages", "driver.apk"), "driver 38");
        try
        {
            XmlHelper.SetValue("UpdateUrl", new Uri(Path.Combine(server, "list.xml")).AbsoluteUri);
            // The screen's OTA version V1.2 matches the list's 1.2.
            Assert.Equal("0", Updater.CheckUpdate("38", "V1.2"));
            Assert.Equal("APK:38", Updater.CheckUpdate("37", "V1.2"));

            Updater.CheckUpdateStatus("英文");
            Assert.Equal("driver 38", File.ReadAllText(downloaded));
            Assert.Equal("38", XmlHelper.ReadFanVersion());
            // Only the driver was behind, so only the fan version is recorded; the OTA one reads
            // 0.
            Assert.Equal("0", XmlHelper.ReadOTAVersion());

            XmlHelper.SetValue("UpdateUrl", new Uri(Path.Combine(server, "missing.xml")).AbsoluteUri);
            Assert.Equal("", Updater.CheckUpdate("37", "V1.2"));
        }
        finally
        {
            File.WriteAllText(settings, shipped);
            File.Delete(downloaded);
            Directory.Delete(server, true);
        }
    }
}
