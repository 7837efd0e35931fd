using System;
using System.IO;
using AppConfig;
using Xunit;

namespace Tests
{
    // The XML settings file: sections of typed properties, a _back copy, %variable% expansion.
    public class AppConfigTests : IDisposable
    {
        /// <summary>
        /// One section with three typed properties and their defaults: Folder empty, Copies 1, Log
        /// true.
        /// </summary>
        class Settings : ConfigFile
        {
            public ConfigSection General;

            protected override void InitConfig()
            {
                General = AddSection("General", false, "");
                General.AddProperty("Folder", typeof(string), "");
                General.AddProperty("Copies", typeof(int), 1);
                General.AddProperty("Log", typeof(bool), true);
            }
        }

        class AppDataSettings : Settings
        {
            /// <summary>
            /// A unique name per instance keeps each run's AppData folder apart; a second instance
            /// reads the same folder by copying it.
            /// </summary>
            public string Name = "appconfig_" + Guid.NewGuid().ToString("N");
            protected override string ApplicationName { get { return Name; } }
        }

        /// <summary>
        /// Each test instance has its own temp folder, removed in Dispose.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "appconfig_" + Guid.NewGuid().ToString("N"));
        readonly string file;

        public AppConfigTests()
        {
            Directory.CreateDirectory(dir);
            file = Path.Combine(dir, "config.xml");
        }

        public void Dispose() { Directory.Delete(dir, true); }

        static Settings Load(string path)
        {
            var s = new Settings();
            s.Load(path);
            return s;
        }

        [Fact]
        public void SavedValuesLoadBack()
        {
            var s = Load(file);                          // no file yet: the defaults
            Assert.Equal(1, s.General["Copies"].IntValue);
            s.General["Folder"].StringValue = "/data/in";
            s.General["Copies"].IntValue = 3;
            s.General["Log"].BoolValue = false;
            s.Save(file);

            var t = Load(file);
            Assert.Equal("/data/in", t.General["Folder"].StringValue);
            Assert.Equal(3, t.General["Copies"].IntValue);
            Assert.False(t.General["Log"].BoolValue);
            // The saved file records the machine that wrote it.
            Assert.Equal(Environment.MachineName, t.MachineName);
        }

        [Fact]
        public void BackupCopyStandsInForABrokenOrMissingFile()
        {
            var s = Load(file);
            s.General["Copies"].IntValue = 2;
            s.Save(file);
            s.General["Copies"].IntValue = 5;
            s.Save(file);                                // the copy holding 2 becomes config_back.xml
            string back = Path.Combine(dir, "config_back.xml");
            // The backup loads like any settings file.
            Assert.Equal(2, Load(back).General["Copies"].IntValue);

            File.WriteAllText(file, "<Config><General>");  // broken: read from the backup
            Assert.Equal(2, Load(file).General["Copies"].IntValue);

            File.Delete(file);                           // missing: restored from the backup
            Assert.Equal(2, Load(file).General["Copies"].IntValue);
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void VariablesAreExpandedOnLoadAndWrittenBackOnSave()
        {
            // The variable is set in this process, so the load sees it.
            Environment.SetEnvironmentVariable("APPCONFIG_TEST_ROOT", "/srv/root");
            File.WriteAllText(file,
                "<Config><General>" +
                "<Folder Type=\"System.String\" Value=\"%APPCONFIG_TEST_ROOT%/in\" />" +
                "<Note>%appdata%</Note>" +
                "</General></Config>");
            var s = Load(file);
            Assert.Equal("/srv/root/in", s.General["Folder"].StringValue);
            // A %variable% in plain element text is expanded as well, here to the folder
            // GetAppDataFolder gives.
            Assert.Equal(NETCommon.Shell.Folders.GetAppDataFolder(), s.General.XmlElement["Note"].InnerText);

            s.Save(file);                                // unchanged values keep their variables
            string saved = File.ReadAllText(file);
            Assert.Contains("%APPCONFIG_TEST_ROOT%/in", saved);
            Assert.Contains("%appdata%", saved);

            s = Load(file);
            s.General["Folder"].StringValue = "/other";  // a changed value is written as it is
            s.Save(file);
            Assert.Equal("/other", Load(file).General["Folder"].StringValue);
        }

        [Fact]
        public void SectionMissingFromTheFileIsSavedWithItsValues()
        {
            // The file exists but lacks the General section; saving must add the section with its
            // values.
            File.WriteAllText(file, "<Config></Config>");
            var s = Load(file);
            s.General["Copies"].IntValue = 3;
            s.Save(file);
            Assert.Equal(3, Load(file).General["Copies"].IntValue);
        }

        [Fact]
        public void SavedToAppDataLoadsBackFromAppData()
        {
            var s = new AppDataSettings();
            string folder = Path.Combine(ConfigFile.AppData, s.Name);
            try
            {
                s.General["Copies"].IntValue = 4;
                s.SaveToAppData();
                // The file is named ApplicationName + ".exe.xml", inside a folder of the same name
                // under AppData.
                Assert.True(File.Exists(Path.Combine(folder, s.Name + ".exe.xml")));
                // The name is copied so that t reads the folder s wrote.
                var t = new AppDataSettings { Name = s.Name };
                t.LoadFromAppData();
                Assert.Equal(4, t.General["Copies"].IntValue);
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
