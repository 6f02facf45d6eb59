/*
 * Reads and writes text files under a base folder: ./Data in the editor and
 * Application.persistentDataPath elsewhere. GetNCMBFile fetches a file from the NCMB backend
 * asynchronously, decodes it as UTF-8 and saves it under the same name. The list overload of
 * SaveTextFile joins lines and passes them to the string overload, which does the writing.
 * LoadTextFile and IsExists build the same base path to look up files.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Networking;
using System.Text;

public class FileSystem : MonoBehaviour
{
	public static void GetNCMBFile (string fileName)
	{
		NCMB.NCMBFile file = new NCMB.NCMBFile(fileName);

		file.FetchAsync(delegate(byte[] fileData,NCMB.NCMBException error) {
			if(error != null){
				Debug.Log("failed : " + fileName);
			}
			else{
				Debug.Log("success : " + fileName);

				string str = Encoding.GetEncoding("utf-8").GetString(fileData);
				SaveTextFile(fileName,str);
			}
		});
	}

	/// <summary>
	/// Line breaks inside each entry are stripped so each item becomes one line; e.g. ["a\r\n","b"]
	/// becomes "a\nb".
	/// </summary>
	public static void SaveTextFile (string fileName,List<string> lines)
	{
		string str = string.Empty;

		for(int i = 0; i < lines.Count; i++) {
			string l = lines[i];
			str += l.RegReplace("\n|\r",string.Empty);
			if(i != lines.Count-1) str += "\n";
		}
		SaveTextFile(fileName,str);

		return;
	}
	
	public static void SaveTextFile (string fileName,string data)
	{
		// The editor is recognised by the platform name containing Editor, such as WindowsEditor
		// or OSXEditor.
		bool isEditor = Application.platform.ToString().Contains("Editor") ? true : false;
		string path = isEditor ? "./Data":Application.persistentDataPath;

		// Only the editor base folder is created here.
		if (isEditor && !Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		// Only the first folder level is created; e.g. "stage/1.txt" creates stage under the base
		// path.
		if (fileName.Contains ("/")){
			var dirPath = fileName.Split('/');
			var dirName = dirPath[0];
			var saveDir = Path.Combine(path,dirName);
			if(!Directory.Exists(saveDir)) Directory.CreateDirectory(saveDir);
		}

		string filePath = Path.Combine (path, fileName);

		// false overwrites any existing file, and WriteLine adds a line terminator after data.
		var stream     = new StreamWriter (filePath, false);

		stream.WriteLine(data);
		stream.Flush ();
		stream.Close ();
	}

	public static string LoadTextFile (string filePath)
	{
		bool isEditor = Application.platform.ToString().Contains("Editor") ? true : false;

		string path = isEditor ? "./Data" : Application.persistentDataPath;

		// A missing file yields string.Empty rather than an exception.
		if (File.Exists (path + "/" + filePath) == false)
		{		
			return string.Empty;
		}

		FileInfo fi = new FileInfo(path + "/" + filePath);
		string str_buf = string.Empty;
		try 
		{
			using (System.IO.StreamReader sr = new System.IO.StreamReader(fi.OpenRead(),System.Text.Encoding.UTF8))
			{
				str_buf = sr.ReadToEnd();
			}
		}
		catch(System.Exception e)
		{
			print(e.Message);
			str_buf = "READ ERROR: "+filePath;
		}
		return str_buf;
	}

	/// <summary>
	/// Uses the same base folder as SaveTextFile, so names saved there can be checked here.
	/// </summary>
	public static bool IsExists(string path) {
		bool isEditor = Application.platform.ToString().Contains("Editor") ? true : false;
		string basePath = isEditor ? "./Data" : Application.persistentDataPath;
		return File.Exists (basePath + "/" + path);

	}
}
