/*
 * Converts a binary .csf string table into the .str text form that BfmeStringImporter parses, with
 * each label followed by its quoted value and an END line. Labels are read in file order, and the
 * first value seen for a label is kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using QuabeVio.BfmeKit.Utils;


namespace QuabeVio.BfmeKit.Logic;
public static class CsfConverter
{
    public static string ConvertToStr(byte[] source)
    {
        Dictionary<string, string> networkStrFile = new Dictionary<string, string>();

        using (var _bin = new BinaryReader(new MemoryStream(source)))
        {
            if (_bin.BaseStream.Length == 0)
            {
                return "";
            }

            // The header is a four-byte magic followed by little-endian fields, of which only the
            // label count is used.
            BinaryUtils.ReadFixedLengthString(_bin, 4);

            _bin.ReadUInt32();
            uint numLabels = _bin.ReadUInt32();

            _bin.ReadUInt32();
            _bin.ReadUInt32();
            _bin.ReadUInt32();

            for (int i = 0; i < numLabels; i++)
            {
                BinaryUtils.ReadFixedLengthString(_bin, 4);

                uint numStrings = _bin.ReadUInt32();
                uint labelLen = _bin.ReadUInt32();

                string labelName = BinaryUtils.ReadFixedLengthString(_bin, (int)labelLen);

                for (int j = 0; j < numStrings; j++)
                {
                    string tag = BinaryUtils.ReadFixedLengthString(_bin, 4);

                    uint valueLen = _bin.ReadUInt32();
                    string val = BinaryUtils.ReadFixedLengthStringUnicode(_bin, (int)valueLen);
                    // A "WRTS" string carries an extra length-prefixed block after its value.
                    if (tag[0] == 'W')
                    {
                        _bin.ReadBytes(_bin.ReadInt32());
                    }

                    if (!networkStrFile.ContainsKey(labelName))
                    {
                        // Newlines inside a value become a literal backslash-n, so each value
                        // stays on one .str line.
                        networkStrFile.Add(labelName, val.Replace("\n", "\\n"));
                    }
                }
            }
        }

        // For example, label A with value Hi yields A, "Hi", END on separate lines. The blocks are
        // joined by a further \n, which leaves a blank line between them.
        return string.Join("\n", networkStrFile.Select(x => x.Key + "\n\"" + x.Value + "\"\nEND\n"));
    }
}
