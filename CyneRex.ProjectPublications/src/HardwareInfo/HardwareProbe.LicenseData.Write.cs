/*
 * Saves the license data to a file by temporarily rewriting six text fields through
 * ResolveRelativePath with the target path, then writing either compressed bytes or the
 * BuildReport text. Afterwards it puts the earlier field values back, so the object is left as it
 * was apart from a trimmed CaptionText.
 */
using ns5 = System;
using ns6 = System.Windows.Forms;
using ns30 = System.IO;
using ns47 = System.Collections.Generic;
using ns151 = System.Threading;
using ns175 = System.Collections;
using ns317 = System.Xml;

namespace HardwareInfo
{
    internal sealed partial class HardwareProbe
    {
        internal sealed partial class LicenseData
        {
            /// <summary>
            /// Writes the data to the given file, resolving relative path fields against it.
            /// </summary>
            /// <param name="path">The file to write.</param>
            /// <param name="compressed">Whether to write the compressed binary form instead of the text report.</param>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void WriteToFile(string path, bool compressed)
            {
                // The original values are captured before any rewriting so the restore block at
                // the end can put them back; CaptionText is captured after trimming, so the trim
                // persists.
                string delimiter = this.Delimiter;
                string company = this.Company;

                string body = this.Body;
                string description = this.Description;

                string company2 = this.Company2;

                this.CaptionText = this.CaptionText.Trim();
                string captionText = this.CaptionText;

                // Only fields with a text length above zero are rewritten; empty ones go to the
                // output unchanged. The same check is applied to each of the six fields.
                if (this.GetTextLength(this.Delimiter) > 0)
                {
                    this.Delimiter = ResolveRelativePath(path, this.Delimiter);
                }

                if (this.GetTextLength(this.Company) > 0)
                {
                    this.Company = ResolveRelativePath(path, this.Company);
                }

                if (this.GetTextLength(this.Body) > 0)
                {
                    this.Body = ResolveRelativePath(path, this.Body);
                }

                if (this.GetTextLength(this.Description) > 0)
                {
                    this.Description = ResolveRelativePath(path, this.Description);
                }

                if (this.GetTextLength(this.CaptionText) > 0)
                {
                    this.CaptionText = ResolveRelativePath(path, this.CaptionText);
                }

                if (this.GetTextLength(this.Company2) > 0)
                {
                    this.Company2 = ResolveRelativePath(path, this.Company2);
                }

                if (compressed)
                {
                    byte[] data = this.ToCompressedBytes();

                    // FileMode.Create replaces any existing file at path, so a longer earlier file
                    // leaves no trailing bytes; the whole array is written from offset 0.
                    ns30.FileStream stream = new ns30.FileStream(path, ns30.FileMode.Create, ns30.FileAccess.ReadWrite);
                    WriteBytes(stream, data, 0, data.Length);
                    CloseStream(stream);
                }
                else
                {
                    // The non-compressed branch passes the report built with both flags false to
                    // SetPath, together with the target path.
                    SetPath(BuildReport(false, false), path);
                }

                // Restoring undoes the resolution, so the object keeps its stored values and a
                // later call resolves from the same starting point.
                this.Delimiter = delimiter;
                this.Company = company;
                this.Company2 = company2;
                this.CaptionText = captionText;
                this.Body = body;
                this.Description = description;
            }
        }
    }
}
