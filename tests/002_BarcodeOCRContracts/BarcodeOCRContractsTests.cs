using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BarcodeOCR.Contracts.Configuration;
using BarcodeOCR.Contracts.Models;
using Xunit;

namespace Tests
{
    // The contracts that BarcodeOCR.Core (010) builds on: queue order, saved watch-folder settings and split table.
    public class BarcodeOCRContractsTests
    {
        static QueueData Job(string file, int priority, long ticks)
        {
            return new QueueData { FilePath = file, ConfigData = new ConfigurationData { Priority = priority }, CompareAbleDate = new DateTime(ticks) };
        }

        [Fact]
        public void QueueTakesHigherPriorityFirstThenOlderFile()
        {
            // Priority 5 comes first although its date is the newest. The two priority-1 jobs are
            // then ordered by date, 100 ticks before 200.
            var queue = new List<QueueData> { Job("late.pdf", 1, 200), Job("urgent.pdf", 5, 300), Job("early.pdf", 1, 100) };
            queue.Sort();
            Assert.Equal(new[] { "urgent.pdf", "early.pdf", "late.pdf" }, queue.Select(q => q.FilePath));
        }

        [Fact]
        public void SavedSettingsKeepASpaceOnlyFileNameReplacement()
        {
            var config = new ConfigurationData { ConfigurationName = "Scans", Priority = 3 };
            // A space-only value is the case at risk: XmlDocument can drop whitespace-only text
            // when PreserveWhitespace is false, which LoadXml leaves as it is.
            config.FileNameReplacements.Add(new Replacement { Source = " ", Destination = "_" });
            var serializer = new XmlSerializer(typeof(List<ConfigurationData>));
            var text = new StringWriter();
            serializer.Serialize(text, new List<ConfigurationData> { config });
            // Saved through an XmlDocument, as the core's configuration store writes its file.
            var file = new XmlDocument();
            file.LoadXml(text.ToString());
            var saved = new StringWriter();
            file.Save(saved);

            var loaded = (List<ConfigurationData>)serializer.Deserialize(XmlReader.Create(new StringReader(saved.ToString())));

            Assert.Equal(3, loaded[0].Priority);
            Assert.Equal(" ", loaded[0].FileNameReplacements[0].Source);
        }

        [Fact]
        public void SplitEntryListsItsPagesInTheLog()
        {
            var entry = new SplitCommandTableModel("INV-7", new List<int> { 1, 2, 3 }, false) { OutputSubFolder = "inv", FileNameWithExtension = "INV-7.pdf" };
            // The pages are joined with commas, and the bool is printed as [False].
            Assert.Equal("SplitCommand: 'INV-7' [False], [inv], [INV-7.pdf] => 1,2,3", entry.ToString());
        }
    }
}
