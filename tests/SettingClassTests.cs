/*
 * Checks that SettingClass brings strings, ints, doubles and null back unchanged through Save and
 * Load, that the default file and Setting2.ini hold separate keys, and that missing or unparsable
 * values give the caller's default. xUnit builds a new instance for each test, so each test gets
 * its own empty temp folder from the constructor and loses it in Dispose.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace チケットクリエーター.Tests
{
    public class SettingClassTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public SettingClassTests()
        {
            // Code-page encodings are not available on .NET Core until they are registered, and
            // this runs before any settings file is read or written.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so the files that Save wrote are removed as well.
            Directory.Delete(folder, true);
        }

        SettingClass NewSetting()
        {
            return new SettingClass { documentPath = folder };
        }

        [Fact]
        public void EachKindOfValueComesBackAfterSaveAndLoad()
        {
            SettingClass setting = NewSetting();
            setting.SetValue("ウィンドウ位置", "0,1,-1,-1,-1,-1,10,20,800");
            // The space and the '=' inside this value must survive the save and load unchanged.
            setting.SetValue("タイトル", "集計表 a=b");
            setting.SetValue("OffsetX", -35);
            setting.SetValue("zoom", 187.5);
            // A saved null later reads back as an empty string rather than the fallback, so the
            // key still counts as present.
            setting.SetValue("FontName", (string)null);
            setting.Save();

            SettingClass loaded = NewSetting();
            // Load("") reads the same file that Save() with no argument wrote.
            loaded.Load("");
            Assert.Equal("0,1,-1,-1,-1,-1,10,20,800", loaded.GetValue("ウィンドウ位置"));
            Assert.Equal("集計表 a=b", loaded.GetValue("タイトル", ""));
            Assert.Equal(-35, loaded.GetIntValue("OffsetX", 0));
            Assert.Equal(187.5, loaded.GetDoubleValue("zoom", "200"));
            Assert.Equal("", loaded.GetValue("FontName", "メイリオ"));
        }

        [Fact]
        public void MainFileAndSetting2AreKeptApart()
        {
            SettingClass main = NewSetting();
            main.SetValue("ウィンドウ位置", "main");
            main.Save("");
            SettingClass list = NewSetting();
            list.SetValue("ウィンドウ位置", "list");
            list.SetValue("件数", 120);
            list.Save("Setting2.ini");

            main = NewSetting();
            main.Load("");
            list = NewSetting();
            list.Load("Setting2.ini");
            Assert.Equal("main", main.GetValue("ウィンドウ位置", ""));
            // A key written only to Setting2.ini stays absent from the main file.
            Assert.Null(main.GetValue("件数"));
            Assert.Equal("list", list.GetValue("ウィンドウ位置", ""));
            Assert.Equal(120, list.GetIntValue("件数", 50));
        }

        [Fact]
        public void MissingKeysFilesAndUnparsableNumbersGiveTheDefaults()
        {
            SettingClass setting = NewSetting();
            setting.Load("");
            Assert.Null(setting.GetValue("LicenseKey"));
            Assert.Equal("", setting.GetValue("DV位置", ""));
            Assert.Equal(200, setting.GetDoubleValue("zoom", "200"));
            Assert.Equal(50, setting.GetIntValue("件数", 50));

            // Stored text that doesn't parse as a number, or an empty string, makes the numeric
            // getters return the given default.
            setting.SetValue("件数", "many");
            setting.SetValue("zoom", "");
            Assert.Equal(50, setting.GetIntValue("件数", 50));
            Assert.Equal(100.0, setting.GetDoubleValue("zoom", "100.0"));

            // Save runs where nothing catches: a folder that isn't there throws nothing.
            new SettingClass { documentPath = Path.Combine(folder, "none") }.Save("");
        }
    }
}
