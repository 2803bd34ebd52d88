using Model;
using System.Collections.Generic;

namespace Model.Services
{
    public class ParameterService
    {
        /// <summary>
        /// this function returns a list of the filetypes
        /// </summary>
        public List<Option> GetFileTypes()
        {
            // A new list is built on every call, so callers may change it freely.
            List<Option> fileTypes = new List<Option>();
            Option t = new Option("WAV (PCM)", 0);
            fileTypes.Add(t);
            t = new Option("MP3", 1);
            fileTypes.Add(t);
            t = new Option("AAC", 2);
            fileTypes.Add(t);
            t = new Option("OGG (Vorbis)", 3);
            fileTypes.Add(t);
            return fileTypes;
        }

        /// <summary>
        /// this function takes a filetype value and searches for a match within the Options list
        /// and returns the file extension
        /// </summary>
        public string GetFileType(int value)
        {
            List<Option> fileTypes = GetFileTypes();
            foreach (var item in fileTypes)
            {
                if (item.ID == value)
                {
                    // The extension is the first three letters of the name, lowercased: "OGG
                    // (Vorbis)" gives "ogg". A name shorter than three characters would make
                    // Substring throw.
                    return item.Name.Substring(0, 3).ToLower();
                }
            }
            // An unknown value falls back to WAV.
            return "wav";
        }
    }
}
