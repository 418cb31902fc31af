// Stand-in for NotVisualBasic.FileIO.CsvTextFieldParser: hands the work on to .NET's own
// Microsoft.VisualBasic.FileIO.TextFieldParser (comma-delimited, quoted fields).
using System;
using System.IO;
using Microsoft.VisualBasic.FileIO;

namespace NotVisualBasic.FileIO
{
    public class CsvTextFieldParser : IDisposable
    {
        readonly TextFieldParser parser;

        public CsvTextFieldParser(TextReader reader)
        {
            parser = new TextFieldParser(reader)
            {
                TextFieldType = FieldType.Delimited,
                HasFieldsEnclosedInQuotes = true
            };
            parser.SetDelimiters(",");
        }

        public bool EndOfData => parser.EndOfData;

        public string[] ReadFields() => parser.ReadFields();

        public void Dispose() => parser.Dispose();
    }
}
