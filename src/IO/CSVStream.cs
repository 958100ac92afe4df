/*
 * Splits the text of a TextReader on a single separator character, either all remaining text in
 * one call or one line per call. No quoting or escaping is handled, so a separator inside a value
 * always splits it. Both methods consume the reader, so after ReadAllEntry a later ReadLine finds
 * the end of input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quasaren.Core.IO
{
    public class CSVStream
    { 
        /// <summary>
        /// When null, both methods throw IOException instead of reading.
        /// </summary>
        private TextReader _textReader = null; 

        public CSVStream(TextReader tr) 
        { 
            _textReader = tr; 
        } 
         
        public String[] ReadAllEntry(char separator,Boolean ignoreEmptyValue)
        { 
            if (_textReader != null) 
            {
                List<String> returnValue = new List<string>(); 
                // Line breaks are not separators here: with ',' the text "a,b\nc" yields "a" and
                // "b\nc".
                String allText = _textReader.ReadToEnd(); 
                foreach (var readCsvString in allText.Split(separator)) 
                { 
                    // With ignoreEmptyValue false every piece is kept; with true, empty pieces are
                    // dropped, so ",a,,b" yields "a", "b" rather than "", "a", "", "b".
                    if (String.IsNullOrEmpty(readCsvString) && !ignoreEmptyValue) 
                    { 
                        returnValue.Add(readCsvString); 
                    } 
                    else if (!String.IsNullOrEmpty(readCsvString)) 
                    { 
                        returnValue.Add(readCsvString);
                    } 
                }
                 
                return returnValue.ToArray(); 
            } 
            else 
                throw new IOException("The Stream is currently not available");
        }

        /// <summary>
        /// Splits only the next line. At end of input the result is null, as the reader's is.
        /// </summary>
        public String[] ReadLine(char separator) 
        { 
            if (_textReader != null) 
            { 
                List<String> returnValue = new List<string>(); 
                String line = _textReader.ReadLine(); 
                if (line == null)
                    return null;
                // Empty pieces are always kept here; an empty line yields one empty string.
                foreach (var readCsvString in line.Split(separator)) 
                {
                    returnValue.Add(readCsvString);
                } 
                 
                return returnValue.ToArray(); 
            } 
            else
                throw new IOException("The Stream is currently not available");
        }
    }
}
