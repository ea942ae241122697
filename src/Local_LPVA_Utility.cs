/*
 * Fills a document's voice announcement records with names, durations, encode type and voice data
 * from a dictionary of packages and their bytes, and reads the language selection field. If the
 * announcement list is empty, one record per dictionary key is appended while the document factory
 * is in construct mode, then edit mode is restored. Each record is then matched to a key by
 * package name, ignoring case. Content bytes pass through a temporary file before
 * VAUtilities.GetVoiceData reads them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BL.Core.Interface;
using BL.Core.Service;
using ASTRO.Utility.RadioFeatures;
using System.IO;
using CommonUtility;

namespace ASTRO.CMDBLL.SpecialLogic
{
    public class Local_LPVA_Utility
    {
        public static void PopulateVAContent2Doc(IBLDocument doc, Dictionary<Pritatro.CommonCPS.Server.EntityModel.Package, byte[]> vaContent)
        {
            IRecSet rsVAWide = doc.Root.GetRecSetOfTopLevel("VoiceAnnouncementWide");
            if (rsVAWide == null || rsVAWide.TotalNum == 0)
            {
                return;
            }

            if (vaContent == null)
            {
                return;
            }

            IRecSet rs = rsVAWide[0].GetChild("VoiceAnnouncementList") as IRecSet;
            if (rs != null)
            {
                // Records are created only for an empty list, so a list with existing records is
                // filled as it stands, and every one of its names must match a key.
                if (rs.TotalNum == 0 && vaContent != null)
                {
                    try
                    {
                        DocumentFactorySingleTon.Factory.BeginConstructDocument(doc);
                        // The explicit type in foreach casts each key, so a key that is not an
                        // ASTROVoiceAnnouncement throws InvalidCastException here.
                        foreach (Pritatro.CommonCPS.Server.EntityModel.ASTROVoiceAnnouncement va in vaContent.Keys)
                        {
                            rs.AppendRecordWoChildSet().GetField("VoiceFileName_A21220").SetFieldValue(va.PackageName);
                        }
                    }
                    finally
                    {
                        // Runs in finally, so the document returns to edit mode even if appending
                        // a record throws.
                        DocumentFactorySingleTon.Factory.BeginEditDocument(doc);
                    }
                }

                foreach (var r in rs)
                {
                    string vaName = (r.GetField("VoiceFileName_A21220") as IStrField).Value;
                    // With no match, FirstOrDefault gives a default pair whose Key is null, which
                    // the check below tests. For example, a record named "Greeting" matches the
                    // key "GREETING".
                    var vaEntry = vaContent.Where(t => (t.Key as Pritatro.CommonCPS.Server.EntityModel.ASTROVoiceAnnouncement).PackageName.ToUpperInvariant() == vaName.ToUpperInvariant())
                        .FirstOrDefault();

                    if (vaEntry.Key != null)
                    {
                        (r.GetField("VoiceFileDuration") as IIntegerField).Value = (vaEntry.Key as Pritatro.CommonCPS.Server.EntityModel.ASTROVoiceAnnouncement).Duration.HasValue ? (vaEntry.Key as Pritatro.CommonCPS.Server.EntityModel.ASTROVoiceAnnouncement).Duration.Value : 0;
                        // Null bytes leave the encode type and voice data unchanged, but the
                        // duration is still set, with 0 when Duration has no value.
                        byte[] content = vaEntry.Value;
                        if (content != null)
                        {
                            string temporaryFilePath = string.Empty;
                            try
                            {
                                temporaryFilePath = FileIO.GerenateTemperaryFile(content);
                                (r.GetField("VoiceAnnouncementEncodeType") as IListField).Value = ASTRO.RadioFeatures.Consts.VoiceAnnouncementEncodeType_Lov.ID_AMR.Key;
                                (r.GetField("VoiceFileDataInfo_A21213") as IBinaryField).BinValue = VAUtilities.GetVoiceData(temporaryFilePath);
                            }
                            finally
                            {
                                // Errors on delete are swallowed, so a cleanup failure cannot
                                // replace the result or the exception from the try block.
                                if (File.Exists(temporaryFilePath))
                                {
                                    try
                                    {
                                        File.Delete(temporaryFilePath);
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    else
                    {
                        // This stops the loop, and records handled before it keep the values
                        // already written.
                        throw new Exception("VA file content not found.");
                    }
                }
            }
        }

        /// <summary>
        /// Follows only the first record at each level. A null doc or a missing or empty record set
        /// throws ArgumentNullException, and a field that is not an IListField gives null.
        /// </summary>
        public static IListField GetLanguageBLField(IBLDocument doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException();
            }
            IRecSet rs = doc.Root.GetRecSetOfTopLevel("Language");
            if (rs == null || rs.TotalNum == 0)
            {
                throw new ArgumentNullException();
            }
            IRecSet rsLanguageSelection = rs[0].GetRecSetByAbsOrRelPath("LanguageList");
            if (rsLanguageSelection == null || rsLanguageSelection.TotalNum == 0)
            {
                throw new ArgumentNullException();
            }
            return rsLanguageSelection[0].GetField("DispMenuAdvancedLanguageSelection_A8386") as IListField;
        }
    }
}
