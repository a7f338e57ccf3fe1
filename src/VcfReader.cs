/*
 * Parses a vCard file into contacts by reading it whole, splitting it at each END:VCARD marker and
 * matching name and phone lines in each block with regular expressions. Only blocks that yield at
 * least one phone number are returned, and each keeps up to three numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace NokiaIBConverter {
    public class VcfReader {
        public List<ContactEntry> Read(string path) {
            string text = File.ReadAllText(path);
            var contacts = new List<ContactEntry>();
            string[] blocks = Regex.Split(text, "END:VCARD", RegexOptions.IgnoreCase);
            foreach (var block in blocks) {
                if (string.IsNullOrWhiteSpace(block)) continue;
                // Both patterns need the property at the start of a line and a line break after
                // its value. The last line of a block ends in one because END:VCARD follows it.
                var nMatch = Regex.Match(block, @"^N:(.*?)\r?\n", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                var fnMatch = Regex.Match(block, @"^FN:(.*?)\r?\n", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                // Only a line that starts with TEL (or a grouped one, such as item1.TEL) counts, and the
                // lazy prefix stops at the first colon: "TEL;TYPE=CELL:+123" yields "+123".
                var telMatches = Regex.Matches(block, @"^(?:[\w-]+\.)?TEL.*?:(.*?)\r?\n", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                ContactEntry c = new ContactEntry();
                if (nMatch.Success) {
                    // N holds family;given, so "Doe;John;;;" gives LastName "Doe" and FirstName
                    // "John". N is used over FN when both are present.
                    var parts = nMatch.Groups[1].Value.Split(';');
                    c.LastName = parts.Length>0? parts[0].Trim() : "";
                    c.FirstName = parts.Length>1? parts[1].Trim() : "";
                } else if (fnMatch.Success) {
                    // FN is split on single spaces, so "Mary Ann Lee" gives FirstName "Mary" and
                    // LastName "Ann", and later words are dropped.
                    var parts = fnMatch.Groups[1].Value.Split(' ');
                    c.FirstName = parts.Length>0? parts[0].Trim():"";
                    c.LastName = parts.Length>1? parts[1].Trim():"";
                }
                var nums = new List<string>();
                foreach (Match tm in telMatches) {
                    nums.Add(tm.Groups[1].Value.Trim());
                }
                // Numbers after the third are ignored. With none, PhoneNumber stays null and the
                // check below leaves the contact out.
                c.PhoneNumber  = nums.Count>0? new string[]{ nums[0] } : null;
                if (nums.Count>1) c.PhoneNumber2 = new string[]{ nums[1] };
                if (nums.Count>2) c.PhoneNumber3 = new string[]{ nums[2] };
                if ((c.PhoneNumber?.Length??0)>0) contacts.Add(c);
            }
            return contacts;
        }
    }
}
