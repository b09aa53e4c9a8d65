/*
 * Checks that settings and the last operation survive a save and reload through their XML files in
 * the base directory, and that LogHelper.Error writes to Log/MiteRex.log. The statics are cleared
 * between save and load so the values can only come from the files; in finally they are restored
 * and the files deleted.
 */
using MiteRex.Base;
using MiteRex.CommLibs;
using MiteRex.Model;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SavedSettingsAndLastOperationComeBack()
    {
        SystemSettingModel settings = CommLib.SystemSettingModel;
        LastOpt lastOpt = CommLib.LastOpt;
        try
        {
            CommLib.SystemSettingModel = new SystemSettingModel { Brightness = 77, Language = 1, WenDuThreshold = 80, IsMinOrClose = false, MediaVolume = true };
            CommFuns.SaveSystemConfigData();
            CommLib.SystemSettingModel = null;
            CommFuns.GetConfigData();
            Assert.Equal(77, CommLib.SystemSettingModel.Brightness);
            Assert.Equal(1, CommLib.SystemSettingModel.Language);
            Assert.Equal(80, CommLib.SystemSettingModel.WenDuThreshold);
            Assert.False(CommLib.SystemSettingModel.IsMinOrClose);
            Assert.True(CommLib.SystemSettingModel.MediaVolume);

            CommLib.LastOpt = new LastOpt { DisplayType = 1, SFile = "/media/a.png", Time = 1, Model = new List<(int, int, string)> { (5, 300, "%") } };
            CommFuns.SaveLastOptData();
            CommLib.LastOpt = null;
            CommFuns.GetLastOptData();
            Assert.Equal(1, CommLib.LastOpt.DisplayType);
            Assert.Equal("/media/a.png", CommLib.LastOpt.SFile);
            Assert.Equal(1, CommLib.LastOpt.Time);
            // The tuples in Model come back with all three parts.
            Assert.Equal((5, 300, "%"), Assert.Single(CommLib.LastOpt.Model));
        }
        finally
        {
            CommLib.SystemSettingModel = settings;
            CommLib.LastOpt = lastOpt;
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SystemConfig.xml"));
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LastOptData.xml"));
        }
    }

    [Fact]
    public void AnErrorLandsInTheLogFile()
    {
        // Configures log4net from log4net.config in the base directory before logging, so the
        // entry reaches Log/MiteRex.log.
        log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));
        string marker = "error " + Guid.NewGuid();
        LogHelper.Error(marker, new InvalidOperationException("cause"));
        string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "MiteRex.log"));
        // The entry holds the level before the message, then the exception's type and text.
        Assert.Contains("ERROR " + marker, log);
        Assert.Contains("InvalidOperationException: cause", log);
    }
}
