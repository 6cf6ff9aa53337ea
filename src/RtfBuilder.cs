/*
 * Turns raw log text into an RTF document, coloring each line by its tag and dropping lines that
 * the chosen log level excludes. LoggedActivities writes the fixed header, splits the source into
 * lines, reformats each, decides whether to print it, passes printed lines to AddRtfLine, and ends
 * with the tail. The static firstLine flag is reset at the start of each LoggedActivities call, so
 * only the first printed line receives the font, size and bold codes. The flag is shared by every
 * caller of the class.
 */
using System;
using System.Text;
using GalraNo.Faxing.FaxUtilities;
namespace GalraNo.Faxing.FaxRoutingSvcManager
{
    public class RtfBuilder
    {
        static private bool firstLine = true;
        /// <summary>
        /// The color table defines entries 1 to 5 as green, light blue, red, yellow and light gray;
        /// AddRtfLine picks them with \cf1 to \cf5.
        /// </summary>
        private const string m_head = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fmodern\fprq1\fcharset0 Arial;}}{\colortbl ;\red0\green255\blue0;\red0\green192\blue255;\red255\green0\blue0;\red255\green255\blue0;\red192\green192\blue192;}{\*\generator Msftedit 5.41.15.1507;}\viewkind4\uc1\pard";
        private const string m_tail = @"\pard\cf0\f2\fs17\par}";

        public RtfBuilder()
        {
        }

        /// <summary>
        /// Unlisted colors fall back to \cf0, the default text color.
        /// </summary>
        static private void AddRtfLine(StringBuilder dest, string rawLine, RtfColor color)
        {
            switch (color)
            {
                case RtfColor.yellow:
                    dest.Append(@"\cf4");
                    break;
                case RtfColor.white:
                    dest.Append(@"\cf5");
                    break;
                case RtfColor.red:
                    dest.Append(@"\cf3");
                    break;
                case RtfColor.green:
                    dest.Append(@"\cf1");
                    break;
                case RtfColor.blue:
                    dest.Append(@"\cf2");
                    break;

                default:
                    dest.Append(@"\cf0");
                    break;
            }

            if (firstLine)
            {
                // RTF formatting persists until changed, so font, size and bold set here carry
                // over to every later line.
                dest.Append(@"\f0\fs20\b ");
                firstLine = false;
            }
            else
            {
                dest.Append(@" ");
            }
            // Backslashes are doubled and braces escaped so log text is not taken as RTF control
            // words or groups.
            dest.Append(rawLine.Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}") + @"\par ");
        }

        static public void LoggedActivities(StringBuilder source, StringBuilder dest, bool fTimeStamp, bool fLogCode, FaxUtilities.LogLevel level)
        {
            dest.Append(m_head);
            firstLine = true;

            // Splitting on both characters leaves an empty entry between the two halves of each
            // CRLF; the empty-line check skips these.
            string[] lines = source.ToString().Split(new char[] { '\n', '\r' });
            foreach (string line in lines)
            {
                if (line != string.Empty)
                {
                    // A line starting with a digit is taken as 24 characters of timestamp, 6 of
                    // log code, then data from position 30; a shorter line is padded with spaces.
                    bool fFirstPosNumeric = Char.IsDigit(line, 0);
                    string prefmtLine = line;
                    string strTimeStamp = String.Empty;
                    string strLogCode = String.Empty;
                    if (fFirstPosNumeric)
                    {
                        string strData = String.Empty;
                        //prefix
                        if (fTimeStamp)
                        {
                            // For a 40-character line with only fTimeStamp set, characters 0–23
                            // and 30–39 are kept and the 6-character code is dropped; a
                            // 10-character line yields a 24-character padded timestamp and no
                            // data.
                            strTimeStamp = prefmtLine.PadRight(24).Substring(0, 24);
                        }
                        if (fLogCode)
                        {
                            strLogCode = prefmtLine.PadRight(30).Substring(24, 6);
                        }
                        if (prefmtLine.Length >= 30)
                        {
                            strData = prefmtLine.Substring(30);
                        }
                        prefmtLine = strTimeStamp + strLogCode + strData;
                    }
                    else
                    {
                        // Lines not starting with a digit keep all their text behind six spaces.
                        prefmtLine = @"      " + prefmtLine;
                    }
                    bool fPrint = false;
                    RtfColor color = RtfColor.white;
                    // Tags are searched in the unformatted line in the order ERR, KEY, INT, DBG,
                    // LOG, and the first match decides; a line holding both *KEY* and *ERR* is red
                    // and always printed.
                    if (line.IndexOf("*ERR*") != -1)
                    {
                        color = RtfColor.red;
                        fPrint = true;
                    }
                    else if (line.IndexOf("*KEY*") != -1)
                    {
                        // *KEY* lines print at DEBUG, DETAILED or MODINFO, *INT* at DEBUG or
                        // DETAILED, *DBG* only at DEBUG; *ERR* and *LOG* lines print at every
                        // level.
                        if (level == LogLevel.DEBUG || level == LogLevel.DETAILED || level == LogLevel.MODINFO)
                        {
                            color = RtfColor.green;
                            fPrint = true;
                        }

                    }
                    else if (line.IndexOf("*INT*") != -1)
                    {
                        if (level == LogLevel.DEBUG || level == LogLevel.DETAILED)
                        {
                            color = RtfColor.blue;
                            fPrint = true;
                        }

                    }
                    else if (line.IndexOf("*DBG*") != -1)
                    {
                        if (level == LogLevel.DEBUG)
                        {
                            color = RtfColor.yellow;
                            fPrint = true;
                        }

                    }
                    else if (line.IndexOf("*LOG*") != -1)
                    {
                        color = RtfColor.white;
                        fPrint = true;
                    }
                    else if (!fFirstPosNumeric)
                    {
                        // Untagged lines without a leading digit print only at DEBUG, in yellow.
                        if (level == LogLevel.DEBUG)
                        {
                            color = RtfColor.yellow;
                            fPrint = true;
                        }
                    }
                    else
                    {
                        // Untagged lines with a leading digit print in white at every listed level
                        // except one not named here.
                        if (level == LogLevel.DEBUG || level == LogLevel.ERROR || level == LogLevel.DETAILED || level == LogLevel.MODINFO)
                        {
                            color = RtfColor.white;
                            fPrint = true;
                        }
                    }
                    if (fPrint)
                    {
                        AddRtfLine(dest, prefmtLine, color);
                    }

                }
            }
            // The tail resets the color and closes the group opened by the header.
            dest.Append(m_tail);
        }
    }
}
