/*
 * Loads tab-separated data sheets into lists of row Hashtables and writes the save and costume
 * sheets back. Each sheet is read from a copy in the storage folder, falling back to the bundled
 * Resources asset, which is then copied to storage. ParseCSVToTableList turns text into rows keyed
 * by header names, and ParseTableListToCSV reverses it. SaveData and SaveCostumeData copy live
 * game state into fixed row indices and rewrite the file; InitializeSaveKeyList must run first so
 * the columns come out in a set order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using System;
using System.IO;

public class GLManager{

	#region 1. GLManager Variable

	/// <summary>
	/// Each sheet name is both the Resources asset name under DataStorage/ and the middle of the
	/// storage file name; the first key marks the header row.
	/// </summary>
	const string SHEETNAME_PATTERNDATA = "PatternData";
	const string FIRSTKEY_PATTERNDATA = "patternID";
	
	const string SHEETNAME_STAGEDATA = "StageData";
	const string FIRSTKEY_STAGEDATA = "stageID";

	const string SHEETNAME_SAVEDATA = "SaveData";
	const string FIRSTKEY_SAVEDATA = "saveID";

	const string SHEETNAME_TEXTDATA = "TextData";
	const string FIRSTKEY_TEXTDATA = "textID";

    const string SHEETNAME_COSTUMEDATA = "CostumeData";
    /// <summary>
    /// The costume sheet's header row also begins with saveID.
    /// </summary>
    const string FIRSTKEY_COSTUMEDATA = "saveID";
    
    /// <summary>
    /// One Hashtable per data row, keyed by header name; parsed values are strings, though SaveData
    /// stores some other objects. LoadData replaces each list.
    /// </summary>
    public static List<Hashtable> patternDataTableList = new List<Hashtable>();
    public static List<Hashtable> stageDataTableList = new List<Hashtable>();
    public static List<Hashtable> saveDataTableList = new List<Hashtable>();
	public static List<Hashtable> textDataTableList = new List<Hashtable>();
    public static List<Hashtable> costumeDataTableList = new List<Hashtable>();


    const string PATH_RESOURCE = "DataStorage/";
    /// <summary>
    /// Column order used when writing save files; null until InitializeSaveKeyList runs.
    /// </summary>
    static List<string> saveKeyList;

    static List<string> costumeKeyList;


    static string tempString = string.Empty;
    #endregion

    /// <summary>
    /// Private, so the class is used only through its static members.
    /// </summary>
    private GLManager()
    {
    }

    #region 2. GLManager Base

    /// <summary>
    /// Sheets load independently; a missing sheet leaves an empty list rather than null.
    /// </summary>
    public static void LoadAllData() {

		LoadPatternData();
		LoadStageData();
        LoadSaveData();
        LoadTextData();
        LoadCostumeData();
    }

    /// <summary>
    /// Without these lists ParseTableListToCSV falls back to the first row's Hashtable key order,
    /// which is not guaranteed to match the file.
    /// </summary>
    public static void InitializeSaveKeyList()
    {
        saveKeyList = new List<string>();
        saveKeyList.Add("saveID");
        saveKeyList.Add("saveName");
        saveKeyList.Add("saveValue");


        costumeKeyList = new List<string>();
        costumeKeyList.Add("saveID");
        costumeKeyList.Add("saveName");
        costumeKeyList.Add("saveValue");
    }
    #endregion

    #region 3. GLManager CSV Data Load
    static void LoadPatternData(){
		LoadData(SHEETNAME_PATTERNDATA, out patternDataTableList, FIRSTKEY_PATTERNDATA);
	}
	
	static void LoadStageData(){
		LoadData(SHEETNAME_STAGEDATA, out stageDataTableList, FIRSTKEY_STAGEDATA);
	}

    static void LoadSaveData()
    {
        LoadData(SHEETNAME_SAVEDATA, out saveDataTableList, FIRSTKEY_SAVEDATA);
    }

	static void LoadTextData()
    {
        LoadData(SHEETNAME_TEXTDATA, out textDataTableList, FIRSTKEY_TEXTDATA);
    }

    static void LoadCostumeData()
    {
        LoadData(SHEETNAME_COSTUMEDATA, out costumeDataTableList, FIRSTKEY_COSTUMEDATA);
    }
    #endregion

    #region 4. GLManager Parse CSV File

    /// <summary>
    /// Tries storage first, then Resources: for "SaveData" that is "PDSaveData.pdd" in the GetPath
    /// folder, then the asset "DataStorage/SaveData". Whatever text was found, even empty, is
    /// written to storage, and an empty stored file reads back as null, so the next load tries
    /// Resources again.
    /// </summary>
    static void LoadData(string fileName, out List<Hashtable> csvTableList, string firstKey) {

		string tableList = string.Empty;
		csvTableList = null;

		tableList = LoadCSVFromStorage(fileName);
		if (string.IsNullOrEmpty(tableList)) {
			tableList = LoadFileFromResources(fileName);
			if (string.IsNullOrEmpty(tableList)) {
				Debug.Log("GLManager.LoadForBase : Can't Read Init Data( " + fileName + " )");
				tableList = string.Empty;
			}
            // Runs only when storage gave nothing, so an existing stored copy is never overwritten
            // here and later changes to the bundled asset are not picked up.
            SaveCSVToStorage(fileName, tableList);
		}

        Debug.Log(("tableList =" + tableList));

        // The parse result is only logged; on failure the list is still a new empty list.
        bool isSuccess = ParseCSVToTableList(tableList, out csvTableList, firstKey);

        Debug.Log("isSuccess = " + isSuccess);
    }
    public static string LoadCSVFromStorage(string fileName)
    {
        byte[] csvBytes = null;
        return LoadFileFromStorage(fileName, out csvBytes, "PD", ".pdd");
    }
    static string LoadFileFromStorage(string fileName, out byte[] fileBytes, string prefix, string extension) {

		fileBytes = LoadToBytes(prefix + fileName + extension);

        // A missing or zero-length file gives null, which sends LoadData to the Resources
        // fallback.
        if (fileBytes != null && fileBytes.Length > 0)
        {
            string csvText = System.Text.Encoding.UTF8.GetString(fileBytes);
            return csvText;
        }
        return null;
	}

    public static byte[] LoadToBytes(string filename){
    	string path = GetPath(filename);
    	if(File.Exists(path)){
    		return File.ReadAllBytes(path);
    	}
    	return null;
    }

    public static bool SaveCSVToStorage(string fileName, string csvString)
    {
        // Encoded as UTF-8 to match how LoadFileFromStorage decodes it.
        return SaveFileToStorage(fileName, System.Text.Encoding.UTF8.GetBytes(csvString), "PD", ".pdd");
    }
    public static bool SaveFileToStorage(string storagePath, byte[] csvBytes, string prefix, string extension) {
		return SaveFromBytes(csvBytes, prefix+storagePath+extension);
	}

	public static bool SaveFromBytes(byte[] bytes, string filename){
		string path = GetPath(filename);
		Debug.Log("GLManager.SaveFromByte : "+path);
		// Write errors are logged and reported as false rather than thrown.
		try{
			File.WriteAllBytes(path, bytes);
		}catch(Exception e){
            Debug.LogError(e);
			return false;
		}
		return true;
	}

    public static string GetPath(string filename)
    {
        string path = Application.persistentDataPath;
        //안드로이드는 특별한 처리필요
        path = path.Substring(0, path.LastIndexOf('/'));
        Debug.Log("android path = " + path);
        return Path.Combine(path, filename);
    }

    public static string LoadFileFromResources(string fileName) {
        byte[] csvBytes = null;
        return LoadFileFromResources(fileName, out csvBytes);
    }
    static string LoadFileFromResources(string fileName, out byte[] csvBytes) {

        csvBytes = null;

        // The as-cast yields null when the asset is missing or not a TextAsset; both count as no
        // data.
        TextAsset csvFile = Resources.Load(PATH_RESOURCE + fileName) as TextAsset;

		if (csvFile == null)
        {
            return null;
        }

		// An empty asset counts as missing too.
		if (csvFile.bytes == null || csvFile.bytes.Length <=0)
        {
            return null;
        }

		csvBytes = csvFile.bytes;

        string csvText = System.Text.Encoding.UTF8.GetString(csvBytes);

        return csvText;
    }
    #endregion

    #region 5. GLManager Parse File Base
    /// <summary>
    /// Skips lines until one starts with firstColumnKey, takes that line's tab-separated fields as
    /// column names and turns each later line into a row. Example:
    /// "note\nsaveID\tsaveName\tsaveValue\n0\tBest\t12" with key "saveID" skips "note" and yields
    /// one row {saveID:"0", saveName:"Best", saveValue:"12"}.
    /// </summary>
    static bool ParseCSVToTableList(string csvText, out List<Hashtable> csvTableList, string firstColumnKey)
    {
        csvTableList = new List<Hashtable>();
        List<string> columnKeyList = new List<string>();

        // With no first key, the first non-blank line is the header.
        bool isCheckReady = string.IsNullOrEmpty(firstColumnKey); //처음부터 시작하면 true인 상태로 만들어준다.

        // Each match is one non-empty line; blank lines are skipped, and a trailing \r stays in
        // the match until the fields are cleaned below.
        MatchCollection csvRecord = Regex.Matches(csvText, @"(.+)");

        int rCountIndex = 0;
        if ((csvRecord != null) && (csvRecord.Count >= 1))
        {
            for (int i = 0; i < csvRecord.Count; ++i)
            {
                if (isCheckReady == false)
                {
                    if (Regex.IsMatch(csvRecord[i].Value, "^" + firstColumnKey))
                    {
                        isCheckReady = true;
                    }
                    else
                    {
                        continue;
                    }
                }

                Hashtable csvRecordTable = new Hashtable();
                string[] csvFields = csvRecord[i].Value.Split('\t');
                if (csvFields != null && csvFields.Length >= 1)
                {
                    for (int k = 0; k < csvFields.Length; ++k)
                    {
                        string fieldString = Regex.Replace(csvFields[k], "[\\r\\n]", string.Empty); //\r 등 필요없는 정보 제외
                        // rCountIndex counts accepted lines, so 0 is the header.
                        if (rCountIndex == 0)
                        {
                            columnKeyList.Add(fieldString);
                        }
                        else
                        {
                            // A field past the last header or a repeated header name throws; that
                            // value is dropped and the row is kept.
                            try
                            {
                                csvRecordTable.Add(columnKeyList[k], fieldString);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                if (rCountIndex > 0)
                {
                    csvTableList.Add(csvRecordTable);
                }

                rCountIndex++;
            }
            // True whenever any non-blank line exists, even if the header was never found and the
            // list is empty.
            return true;
        }

        if (isCheckReady == false)
        {
            Debug.Log("LCStringParser.ParseCSVToHashtable : 열이존재하지 않음.");
        }
        else if ((csvRecord != null) && (csvRecord.Count == 1))
        {
            Debug.Log("LCStringParser.ParseCSVToHashtable : csvText is less 2.");
        }
        else
        {
            Debug.Log("LCStringParser.ParseCSVToHashtable : csvText is null.");
        }
        return false;
    }

	/// <summary>
	/// Copies game state into the save sheet by fixed row index and rewrites its storage file;
	/// saveDataTableList must be loaded with at least 14 rows. Row 0 changes only on a new best
	/// score and row 12 only on a new best perfect count, and each such record is also reported to
	/// PlayGameCenter.
	/// </summary>
	public static void SaveData()
    {

        if (GameManager.instance.score > GameManager.instance.bestScore)
        {
            PlayGameCenter.instance.ReportScore(PlayGameCenter.ReportType.SCORE, GameManager.instance.score);
            // Stores the displayed score text, not the number.
            GLManager.saveDataTableList[0]["saveValue"] = GameManager.instance.scoreText.text;
        }

        if (TouchManager.instance.maxPerfectCount > GameManager.instance.bestPerfect)
        {
            PlayGameCenter.instance.ReportScore(PlayGameCenter.ReportType.PERFECT, TouchManager.instance.maxPerfectCount);
            GLManager.saveDataTableList[12]["saveValue"] = TouchManager.instance.maxPerfectCount.ToString();
        }

       

        // Sound is saved as "On" or "Off"; the flags below use "True" or "False".
        bool setTemp = UIManager.isSoundOnOff;

        if (setTemp == false)
        {
            GLManager.saveDataTableList[1]["saveValue"] = "Off";
        }
        else
        if (setTemp == true)
        {
            GLManager.saveDataTableList[1]["saveValue"] = "On";
        }

        Debug.Log("--------------------------------------");
        Debug.Log("dead = " + GameManager.instance.dead);
        Debug.Log("--------------------------------------");

        // Stored as the object itself and turned into text by ToString when written.
        GLManager.saveDataTableList[2]["saveValue"] =GameManager.instance.dead;

        setTemp = GameManager.instance.deadFront;

        if (setTemp == false)
        {
            GLManager.saveDataTableList[3]["saveValue"] = "False";
        }
        else
        if (setTemp == true)
        {
            GLManager.saveDataTableList[3]["saveValue"] = "True";
        }

        setTemp = GameManager.instance.deadBack;

        if (setTemp == false)
        {
            GLManager.saveDataTableList[4]["saveValue"] = "False";
        }
        else
        if (setTemp == true)
        {
            GLManager.saveDataTableList[4]["saveValue"] = "True";
        }
        

        GLManager.saveDataTableList[5]["saveValue"] = GameManager.instance.dribble;
        GLManager.saveDataTableList[6]["saveValue"] = GameManager.instance.shoot;

        setTemp = GameManager.instance.killBoss1;

        if (setTemp == false)
        {
            GLManager.saveDataTableList[7]["saveValue"] = "False";
        }
        else
        if (setTemp == true)
        {
            GLManager.saveDataTableList[7]["saveValue"] = "True";
        }

        setTemp = GameManager.instance.killBoss2;

        if (setTemp == false)
        {
            GLManager.saveDataTableList[8]["saveValue"] = "False";
        }
        else
        if (setTemp == true)
        {
            GLManager.saveDataTableList[8]["saveValue"] = "True";
        }

        setTemp = GameManager.instance.killBoss3;

        if (setTemp == false)
        {
            GLManager.saveDataTableList[9]["saveValue"] = "False";
        }
        else
        if (setTemp == true)
        {
            GLManager.saveDataTableList[9]["saveValue"] = "True";
        }
        
        setTemp = GameManager.instance.killBoss4;

        if (setTemp == false)
        {
            GLManager.saveDataTableList[10]["saveValue"] = "False";
        }
        else
        if (setTemp == true)
        {
            GLManager.saveDataTableList[10]["saveValue"] = "True";
        }

        setTemp = TouchManager.instance.isTutorial;
        
        if (setTemp == false)
        {
            GLManager.saveDataTableList[11]["saveValue"] = "False";
        }
        else
        if (setTemp == true)
        {
            GLManager.saveDataTableList[11]["saveValue"] = "True";
        }

        setTemp = RatingManager.instance.RatingShow;

        if (setTemp == false)
        {
            GLManager.saveDataTableList[13]["saveValue"] = "False";
        }
        else
        if (setTemp == true)
        {
            GLManager.saveDataTableList[13]["saveValue"] = "True";
        }

        tempString = string.Empty;
        // Builds the sheet text in saveKeyList's column order; the bool result is not checked.
        ParseTableListToCSV(saveDataTableList, out tempString, saveKeyList);

        // Overwrites the stored copy, so the next LoadData reads these values instead of the
        // bundled asset.
        SaveFileToStorage( GLManager.SHEETNAME_SAVEDATA, System.Text.Encoding.UTF8.GetBytes(tempString), "PD", ".pdd");

        
    }

    /// <summary>
    /// Writes a tab-separated header line, then each row on its own line in the same column order,
    /// with no trailing newline. One row {saveID:"0", saveName:"Best", saveValue:"12"} in the save
    /// key order gives "saveID\tsaveName\tsaveValue\n0\tBest\t12", which ParseCSVToTableList reads
    /// back unchanged.
    /// </summary>
    public static bool ParseTableListToCSV(List<Hashtable> csvTableList, out string csvText, List<string> sortOrderList)
    {
        csvText = string.Empty;

        List<string> columnKeyList = new List<string>();
        int forIndex = 0;
        // With an explicit order the header is written even for an empty list.
        if (sortOrderList != null)
        {
            foreach (string columnKey in sortOrderList)
            {
                columnKeyList.Add(columnKey);

                if (forIndex >= 1)
                {
                    csvText += "\t";
                }
                csvText += columnKey;

                forIndex++;
            }
        }
        else
        {
            // Without an order, columns come from the first row's keys in Hashtable order, so the
            // list must not be empty.
            if (csvTableList == null || csvTableList.Count <= 0)
            {
                Debug.Log("LCStringParser.ParseTableListToCSV : csvTableList is null or 0.");

                return false;
            }

            Hashtable firstRecord = csvTableList[0];
            foreach (string columnKey in firstRecord.Keys)
            {
                columnKeyList.Add(columnKey);

                if (forIndex >= 1)
                {
                    csvText += "\t";
                }
                csvText += columnKey;

                forIndex++;
            }
        }

        foreach (Hashtable record in csvTableList)
        {
            csvText += "\n";
            forIndex = 0;

            foreach (string columnKey in columnKeyList)
            {
                if (forIndex >= 1)
                {
                    csvText += "\t";
                }
                // Null or missing values write nothing but keep the tab, so the columns stay
                // aligned.
                if(record[columnKey] != null)
                {
                    csvText += record[columnKey].ToString();
                }

                forIndex++;
            }
        }

        Debug.Log("LCStringParser.ParseTableToCSV >>> " + csvText);

        return true;
    }
    
    /// <summary>
    /// Row 0 takes the coin count, row 1 the price and rows 2 to 12 take costumeValues[0] to [10],
    /// so the sheet needs 13 rows and the array 11 entries; the whole sheet is then rewritten to
    /// storage.
    /// </summary>
    public static void SaveCostumeData()
    {
        costumeDataTableList[0]["saveValue"] = GameManager.instance.coin.ToString();
        costumeDataTableList[1]["saveValue"] = CostumeManager._instance._price.ToString();
        costumeDataTableList[2]["saveValue"] = CostumeManager._instance.costumeValues[0];
        costumeDataTableList[3]["saveValue"] = CostumeManager._instance.costumeValues[1];
        costumeDataTableList[4]["saveValue"] = CostumeManager._instance.costumeValues[2];
        costumeDataTableList[5]["saveValue"] = CostumeManager._instance.costumeValues[3];
        costumeDataTableList[6]["saveValue"] = CostumeManager._instance.costumeValues[4];
        costumeDataTableList[7]["saveValue"] = CostumeManager._instance.costumeValues[5];
        costumeDataTableList[8]["saveValue"] = CostumeManager._instance.costumeValues[6];
        costumeDataTableList[9]["saveValue"] = CostumeManager._instance.costumeValues[7];
        costumeDataTableList[10]["saveValue"] = CostumeManager._instance.costumeValues[8];
        costumeDataTableList[11]["saveValue"] = CostumeManager._instance.costumeValues[9];
        costumeDataTableList[12]["saveValue"] = CostumeManager._instance.costumeValues[10];

        tempString = string.Empty;
        ParseTableListToCSV(costumeDataTableList, out tempString, costumeKeyList);

        SaveFileToStorage(GLManager.SHEETNAME_COSTUMEDATA, System.Text.Encoding.UTF8.GetBytes(tempString), "PD", ".pdd");
    }
    #endregion
}
