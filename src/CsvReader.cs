/*
 * Parses delimited text into a list of T by matching header names to T's public fields. Text comes
 * from a file path, a Resources path or a TextAsset, and each constructor parses it at once, so
 * Table is filled when construction returns. Each cell is converted with the TypeDescriptor
 * converter for its field's type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

public class CsvReader<T> where T : new()
{
	private string text;
	private string separator;
    
    List<T> table = null;
    public List<T> Table 
    {
        get {
            return table;
        }
    }
    
	/// <summary>
	/// When fromResources is true, path is a Resources path without extension that must load a
	/// TextAsset. Otherwise it is read from disk.
	/// </summary>
	public CsvReader (string path, string separator, bool fromResources)
	{
        this.separator = separator;
        if(!fromResources)
        {
		    text = File.ReadAllText(path);
        }
        else
        {
            text = (Resources.Load(path) as TextAsset).text;
        }
        
        ParseFile();
	} 
    public CsvReader(TextAsset textAsset, string separator)
    {
        this.separator = separator;
        text = textAsset.text;
        
        ParseFile();
    }

    
    /// <summary>
    /// The first line is the header. Every later line becomes one new T, including blank lines,
    /// which leave all fields at their defaults.
    /// </summary>
    private void ParseFile()
    {
        table = new List<T>();
        
        StringReader reader = new StringReader(text);
        string line = reader.ReadLine();
        
        //read header
        string[] header = line.Split(separator.ToCharArray());
        
        Type t = typeof(T);
        System.Reflection.FieldInfo[] fields = t.GetFields();
        
        int lineCount = 1;
        
        while((line = reader.ReadLine()) != null)
        {
            // Every character in separator splits on its own, so "\t" splits on tabs only, while
            // ",;" would split on either.
            string[] values = line.Split(separator.ToCharArray());
            
            T item = new T();
            
            for(int i = 0; i<fields.Length; i++)
            {             
                //find correct values
                int columnToUse = -1;
               
                for(int j = 0; j<header.Length; j++)
                {
                    if(header[j] == fields[i].Name)
                    {
                        columnToUse = j;
                        break;
                    }
                }
                
                //convert the value to the field type and assign it to item
                if(columnToUse > -1 && columnToUse < values.Length && values[columnToUse] != String.Empty)
                {
                    fields[i].SetValue(item,TypeDescriptor.GetConverter(fields[i].FieldType).ConvertFromString(values[columnToUse]));
                }
                else if(columnToUse <= -1)
                {
                    // A missing column is logged once per data row; lineCount counts data rows
                    // from 1.
                    Debug.Log("did not find column for field " + fields[i].Name + " in line: " + lineCount);
                }
            }
            table.Add(item);
            
            lineCount++;
        }
    }
    
    
}
