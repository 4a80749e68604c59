/*
 * Resource that reads the file as a string, which Parse returns. GetBytes stays null, and the
 * empty DoParse keeps the base class from replacing the string with bytes.
 */
using System.IO;
using UnityEngine;


public class I18NResTextChunk : I18NResBase
{
    protected override void DoParse()
    {

    }

    public override void LoadFromFile(string filePath)
    {
        _filePath = filePath;
        if (!_fileLoaded)
        {
            _parsedObject = File.ReadAllText(filePath);
        }
    }
}
