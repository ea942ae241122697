/*
 * Checks how SpecialLogicManager moves voice announcements between the document and server
 * packages. After a read, packages the server already has are reused as they are, and a named
 * record the server lacks becomes a new package whose bytes go into
 * CruncherData.VAPackagesContent. Before packing, VAContent fills the announcement list, and a
 * record with no matching content is an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BL.Core.Interface;
using BL.Core.Service;
using BL.RFHooks;
using Pritatro.CommonCPS.Server.EntityModel;
using Xunit;

namespace ASTRO.CMDBLL.SpecialLogic.Tests
{
    public class VoiceAnnouncementTests
    {
        private static IRecSet VoiceAnnouncementList(IBLDocument doc)
        {
            return doc.Root.GetRecSetOfTopLevel("VoiceAnnouncementWide")[0].GetRecSetFromSelf("VoiceAnnouncementList");
        }

        [Fact]
        public void AfterRead_ServerPackagesAreKeptAndTheOthersMadeFromTheRecords()
        {
            Host.RadioFile radio = Sample.Load();
            ASTROVoiceAnnouncement serverWelcome = radio.Codeplug.ASTROVoiceAnnouncements[0];
            CruncherData cruncherData = new CruncherData { Codeplug = radio.Codeplug, VAPackages = new List<Package> { serverWelcome } };
            // An extra blank record is appended, yet only two announcements result, so the blank
            // record does not become a package.
            VoiceAnnouncementList(radio.Document).AppendRecordWoChildSet();

            new SpecialLogicManager().PopulateVoiceAnnouncementAfterRead(cruncherData, radio.Pba, radio.Document);

            List<ASTROVoiceAnnouncement> announcements = radio.Codeplug.ASTROVoiceAnnouncements;
            Assert.Equal(new[] { "Welcome", "ZoneOne" }, announcements.Select(a => a.PackageName));
            // The server's Welcome package is kept as the same object, not rebuilt from its
            // record.
            Assert.Same(serverWelcome, announcements[0]);
            KeyValuePair<Package, byte[]> made = cruncherData.VAPackagesContent.Single();
            Assert.Same(announcements[1], made.Key);
            // The made content is the AMR header followed by the record's voice bytes, and no file
            // is left behind at the new package's URL.
            Assert.Equal(Encoding.ASCII.GetBytes("#!AMR\n").Concat(new byte[] { 1, 2, 3, 4, 5, 6, 7 }), made.Value);
            Assert.False(File.Exists(announcements[1].RMFile.Url));
        }

        [Fact]
        public void BeforeWrite_EmptyListGetsARecordPerPackageWithItsVoiceData()
        {
            XElement documentElement = XElement.Load(Path.Combine(AppContext.BaseDirectory, "example", "radio.xml")).Element("Document");
            // Every record is removed from the list before the document is built, so the list
            // starts empty and the one content entry must produce the single record checked below.
            documentElement.Descendants("RecSet").Single(r => (string)r.Attribute("Name") == "VoiceAnnouncementList").Elements("Record").Remove();
            BLDocument doc = new BLDocument(documentElement);
            Dictionary<Package, byte[]> content = new Dictionary<Package, byte[]>
            {
                { new ASTROVoiceAnnouncement { PackageName = "Siren", Duration = 5 }, Encoding.ASCII.GetBytes("#!AMR\nwoo") }
            };

            new SpecialLogicManager().UpdateDocumentBeforePacking(doc, new PrepackData { VAContent = content });

            IRecord record = VoiceAnnouncementList(doc).Single();
            Assert.Equal("Siren", (record.GetField("VoiceFileName_A21220") as IStrField).Value);
            Assert.Equal(5, (record.GetField("VoiceFileDuration") as IIntegerField).Value);
            Assert.Equal("AMR", (record.GetField("VoiceAnnouncementEncodeType") as IListField).Value);
            // The stored voice data is the content with the "#!AMR" and newline header stripped,
            // and the document is left in edit mode afterwards.
            Assert.Equal(Encoding.ASCII.GetBytes("woo"), (record.GetField("VoiceFileDataInfo_A21213") as IBinaryField).BinValue);
            Assert.Equal(DocumentMode.Edit, doc.Mode);
        }

        [Fact]
        public void BeforeWrite_RecordWithoutPackage_Fails()
        {
            Host.RadioFile radio = Sample.Load();
            Dictionary<Package, byte[]> content = radio.ServerVAContent();
            // ZoneOne's record stays in the document while its content is removed, which makes
            // packing throw instead of skipping the record.
            content.Remove(content.Keys.Single(p => p.PackageName == "ZoneOne"));

            Exception error = Assert.Throws<Exception>(() => new SpecialLogicManager().UpdateDocumentBeforePacking(radio.Document, new PrepackData { VAContent = content }));
            Assert.Equal("VA file content not found.", error.Message);
        }
    }
}
