/*
 * Serialises a configured list of ObscuredPrefs entries into one '#'-separated string, stores it
 * on a backup server keyed by the signed-in social user's ID, and restores it. GetSaveData and
 * SetSaveData walk arrSaveData in the same order with the same key expansion, so a value's
 * position in the string is its only identity. The request helpers run as coroutines on this
 * component and parse the MiniJSON reply. They pass its result.data dictionary to the caller's
 * callback or call the failure callback. A completed load overwrites all prefs, reloads quest data
 * and loads the Main scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class SaveLoadManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake sets this; nothing here keeps the object across scene loads.
    /// </summary>
    public static SaveLoadManager instance;

    /// <summary>
    /// Schema set in the inspector. Its order fixes the layout of the save string, so inserting or
    /// reordering entries shifts every later value when an older save is restored.
    /// </summary>
    public SaveData[] arrSaveData;

    /// <summary>
    /// Reads the authenticated local user's ID and logs it on each access. An empty result means
    /// not signed in, and each request method then shows the login popup and sends nothing.
    /// </summary>
    public string loginID
    {
        get
        {
            if(Social.localUser.authenticated)
            {
                Debug.Log(Social.localUser.id);

                return Social.localUser.id;
            }
            else
            {
                Debug.Log("Login ID is null.");

                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Each URL takes the login ID as {0}. url is used both to post and to fetch the save content;
    /// urlSave serves the save-time query and urlLoad serves the load-time calls.
    /// </summary>
    public readonly string url = "http://backup-server.example/backup/{0}/";
    public readonly string urlSave = "http://backup-server.example/backup/{0}/save/";
    public readonly string urlLoad = "http://backup-server.example/backup/{0}/load/";

    /// <summary>
    /// One schema entry. key is a format string, type selects the prefs getter and setter, and
    /// loopCount is how many indexed keys it expands to, with {0} running from 0 to loopCount-1.
    /// </summary>
    [System.Serializable]
    public class SaveData
    {
        public enum SAVE_VALUE_TYPE
        {
            BOOL,
            INT,
            STRING
        }

        public string key;
        public SAVE_VALUE_TYPE type;
        /// <summary>
        /// Defaults to 1, so a key without {0} still produces exactly one value.
        /// </summary>
        public int loopCount = 1;
    }

    private void Awake()
    {
        if (instance == null) instance = this;
    }

    /// <summary>
    /// Appends every value followed by '#', so the result ends with '#' and splitting it later
    /// yields a trailing empty element.
    /// </summary>
    public string GetSaveData()
    {
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < arrSaveData.Length; i++)
        {
            string key = arrSaveData[i].key;

            switch (arrSaveData[i].type)
            {
                case SaveData.SAVE_VALUE_TYPE.BOOL:
                    for (int j = 0; j < arrSaveData[i].loopCount; j++)
                    {
                        // Floor reward keys expand twice. For each j, the floors are 20, 40, 60,
                        // 80 and 100, because 120 fails the < 111 test. That gives 5 values per j,
                        // e.g. loopCount 2 writes 10 values.
                        if (arrSaveData[i].key.Contains("Floor{1}Reward"))
                        {
                            for (int floor = 20; floor < 111; floor += 20)
                            {
                                builder.Append(ObscuredPrefs.GetBool(string.Format(key, j, floor)));
                                builder.Append("#");
                            }
                        }
                        else if (arrSaveData[i].key.Contains("PvP_Reward"))
                        {
                            // PvP reward keys are formatted with (j+1)*100, so loopCount 3 reads
                            // the keys built from 100, 200 and 300.
                            builder.Append(ObscuredPrefs.GetBool(string.Format(key, (j + 1) * 100)));
                            builder.Append("#");
                        }
                        else
                        {
                            builder.Append(ObscuredPrefs.GetBool(string.Format(key, j)));
                            builder.Append("#");
                        }
                    }
                    break;
                case SaveData.SAVE_VALUE_TYPE.INT:
                    for (int j = 0; j < arrSaveData[i].loopCount; j++)
                    {
                        // PvP 벤치 번호는 -1이 저장되어있어야 함. 데이터 없으면 0
                        if (key.Contains("PvP_Equip_Num"))
                        {
                            builder.Append(ObscuredPrefs.GetInt(string.Format(key, j), -1));
                        }
                        else
                        {
                            builder.Append(ObscuredPrefs.GetInt(string.Format(key, j), 0));
                        }
                        builder.Append("#");
                    }
                    break;
                case SaveData.SAVE_VALUE_TYPE.STRING:
                    for (int j = 0; j < arrSaveData[i].loopCount; j++)
                    {
                        // A stored string must not contain '#': SetSaveData splits on it, and
                        // every later value would shift by one position.
                        builder.Append(ObscuredPrefs.GetString(string.Format(key, j)));
                        builder.Append("#");
                    }
                    break;
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Deletes every ObscuredPrefs key first, so keys absent from arrSaveData are lost. It then
    /// walks the schema, using listIndex as a cursor into the split fields.
    /// </summary>
    public void SetSaveData(string data)
    {
        ObscuredPrefs.DeleteAll();

        string[] arrData = data.Split('#');

        int listIndex = 0;

        for (int i = 0; i < arrSaveData.Length; i++)
        {
            string key = arrSaveData[i].key;
            // Number of fields this entry occupies: loopCount*5 for floor rewards, else loopCount.
            // This must match what GetSaveData wrote.
            int count = key.Contains("Floor{1}Reward") ? arrSaveData[i].loopCount * 5 : arrSaveData[i].loopCount;

            // The entry is reset to defaults (false, 0 or empty) if the data is used up, the field
            // at the cursor is empty, or too few fields remain. The cursor still moves on by
            // count, so a save written with fewer entries leaves the later entries at defaults. An
            // entry whose first stored string was empty is also reset as a whole.
            if (listIndex >= arrData.Length || string.IsNullOrEmpty(arrData[listIndex]) || listIndex + count > arrData.Length)
            {
                switch (arrSaveData[i].type)
                {
                    case SaveData.SAVE_VALUE_TYPE.BOOL:
                        for (int j = 0; j < arrSaveData[i].loopCount; j++)
                        {
                            if (arrSaveData[i].key.Contains("Floor{1}Reward"))
                            {
                                for (int floor = 20; floor < 111; floor += 20)
                                {
                                    ObscuredPrefs.SetBool(string.Format(key, j, floor), false);
                                }
                            }
                            else if (arrSaveData[i].key.Contains("PvP_Reward"))
                            {
                                ObscuredPrefs.SetBool(string.Format(key, (j + 1) * 100), false);
                            }
                            else
                            {
                                ObscuredPrefs.SetBool(string.Format(key, j), false);
                            }
                        }
                        break;
                    case SaveData.SAVE_VALUE_TYPE.INT:
                        for (int j = 0; j < arrSaveData[i].loopCount; j++)
                        {
                            ObscuredPrefs.SetInt(string.Format(key, j), 0);
                        }
                        break;
                    case SaveData.SAVE_VALUE_TYPE.STRING:
                        for (int j = 0; j < arrSaveData[i].loopCount; j++)
                        {
                            ObscuredPrefs.SetString(string.Format(key, j), string.Empty);
                        }
                        break;
                }
                listIndex += count;
                continue;
            }

            switch (arrSaveData[i].type)
            {
                case SaveData.SAVE_VALUE_TYPE.BOOL:
                    for (int j = 0; j < arrSaveData[i].loopCount; j++)
                    {
                        if (arrSaveData[i].key.Contains("Floor{1}Reward"))
                        {
                            for (int floor = 20; floor < 111; floor += 20)
                            {
                                // A bool is true only when its field equals bool.TrueString
                                // exactly, the same text StringBuilder appended for true; any
                                // other text gives false.
                                ObscuredPrefs.SetBool(string.Format(key, j, floor),
                                    arrData[listIndex++].CompareTo(bool.TrueString) == 0);
                            }
                        }
                        else if (arrSaveData[i].key.Contains("PvP_Reward"))
                        {
                            ObscuredPrefs.SetBool(string.Format(key, (j + 1) * 100),
                                    arrData[listIndex++].CompareTo(bool.TrueString) == 0);
                        }
                        else
                        {
                            ObscuredPrefs.SetBool(string.Format(key, j),
                                    arrData[listIndex++].CompareTo(bool.TrueString) == 0);
                        }
                    }
                    break;
                case SaveData.SAVE_VALUE_TYPE.INT:
                    for (int j = 0; j < arrSaveData[i].loopCount; j++)
                    {
                        // TryParse leaves value at 0 when the field is not a valid integer.
                        int.TryParse(arrData[listIndex++], out int value);
                        ObscuredPrefs.SetInt(string.Format(key, j), value);
                    }
                    break;
                case SaveData.SAVE_VALUE_TYPE.STRING:
                    for (int j = 0; j < arrSaveData[i].loopCount; j++)
                    {
                        ObscuredPrefs.SetString(string.Format(key, j), arrData[listIndex++]);

                        // Quest data is reloaded right after each QuestData string is written, so
                        // the Save call below works from the restored quest data.
                        if (key.Contains("QuestData"))
                        {
                            QuestManager.instance.Load();
                        }
                    }
                    break;
            }
        }

        // These two calls run only after every schema entry has been written. Main is then loaded
        // by name.
        QuestManager.instance.Save();

        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Posts the form and passes result.data to _completeEvent when result_code contains "2000". An
    /// HTTP error, an empty body, a reply that is not a JSON object, or any other code calls
    /// _failedEvent if one is given. The login check repeats the one in the public wrappers for
    /// callers that start this coroutine directly.
    /// </summary>
    public IEnumerator RequestPostProc(string _url, WWWForm _wwwfrom, System.Action<Dictionary<string, object>> _completeEvent, System.Action _failedEvent = null)
    {
        if (string.IsNullOrEmpty(loginID))
        {
            UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("PLEASE_LOGIN_ANDROID"));
            yield break;
        }

        UnityWebRequest www = UnityWebRequest.Post(_url, _wwwfrom);

        yield return www.Send();

        if (string.IsNullOrEmpty(www.error))
        {
            if (!string.IsNullOrEmpty(www.downloadHandler.text))
            {
                Dictionary<string, object> values = MiniJSON.Json.Deserialize(www.downloadHandler.text) as Dictionary<string, object>;
                if (values != null)
                {
                    if (values["result_code"].ToString().Contains("2000"))
                    {
                        Dictionary<string, object> resultList = values["result"] as Dictionary<string, object>;
                        _completeEvent(resultList["data"] as Dictionary<string, object>);
                    }
                    else
                    {
                        if (_failedEvent != null) _failedEvent();
                    }
                }
                else if (_failedEvent != null) _failedEvent();
            }
            else if (_failedEvent != null) _failedEvent();
        }
        else
        {
            if (_failedEvent != null) _failedEvent();
        }

        // Reached on every path after the login check, so the request's native resources are
        // released whether it succeeded or failed.
        www.Dispose();
    }

    /// <summary>
    /// Same flow as RequestPostProc, but sends a GET with no body.
    /// </summary>
    public IEnumerator RequestGetProc(string _url, System.Action<Dictionary<string, object>> _completeEvent, System.Action _failedEvent = null)
    {
        if (string.IsNullOrEmpty(loginID))
        {
            UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("PLEASE_LOGIN_ANDROID"));
            yield break;
        }

        UnityWebRequest www = UnityWebRequest.Get(_url);

        yield return www.Send();

        if (string.IsNullOrEmpty(www.error))
        {
            if (!string.IsNullOrEmpty(www.downloadHandler.text))
            {
                Dictionary<string, object> values = MiniJSON.Json.Deserialize(www.downloadHandler.text) as Dictionary<string, object>;
                if (values != null)
                {
                    if (values["result_code"].ToString().Contains("2000"))
                    {
                        Dictionary<string, object> resultList = values["result"] as Dictionary<string, object>;
                        _completeEvent(resultList["data"] as Dictionary<string, object>);
                    }
                    else
                    {
                        if (_failedEvent != null) _failedEvent();
                    }
                }
                else if (_failedEvent != null) _failedEvent();
            }
            else if (_failedEvent != null) _failedEvent();
        }
        else
        {
            if (_failedEvent != null) _failedEvent();
        }

        www.Dispose();
    }

    /// <summary>
    /// Returns null instead of a Coroutine when not signed in, so callers must handle null. Posts
    /// the current save string along with the local time as text.
    /// </summary>
    public Coroutine RequestSave(System.Action<Dictionary<string, object>> _completeEvent, System.Action _failedEvent = null)
    {
        if (string.IsNullOrEmpty(loginID))
        {
            UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("PLEASE_LOGIN_ANDROID"));
            return null;
        }

        WWWForm wwwform = new WWWForm();
        wwwform.AddField("content", GetSaveData());
        wwwform.AddField("saved_at", System.DateTime.Now.ToString());

        return StartCoroutine(RequestPostProc(string.Format(url, loginID), 
            wwwform, 
            (Dictionary<string, object> _data) => {
            if(_completeEvent != null) _completeEvent(_data);
            }, 
            ()=> {
            if(_failedEvent != null) _failedEvent();
            }));
    }

    /// <summary>
    /// Fetches from the same URL that RequestSave posts to. On success the caller's callback runs
    /// first, then SetSaveData applies the content field, wiping the prefs and loading Main.
    /// </summary>
    public Coroutine RequestLoad(System.Action<Dictionary<string, object>> _completeEvent, System.Action _failedEvent = null)
    {
        if (string.IsNullOrEmpty(loginID))
        {
            UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("PLEASE_LOGIN_ANDROID"));
            return null;
        }

        return StartCoroutine(RequestGetProc(string.Format(url, loginID),
            (Dictionary<string, object> _data) => {
                if (_completeEvent != null) _completeEvent(_data);
                SetSaveData(_data["content"].ToString());
            },
            () => {
                if (_failedEvent != null) _failedEvent();
            }));
    }

    /// <summary>
    /// Fetches from urlSave and passes result.data through unchanged.
    /// </summary>
    public Coroutine RequestGetSaveTime(System.Action<Dictionary<string, object>> _completeEvent, System.Action _failedEvent = null)
    {
        if (string.IsNullOrEmpty(loginID))
        {
            UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("PLEASE_LOGIN_ANDROID"));
            return null;
        }

        return StartCoroutine(RequestGetProc(string.Format(urlSave, loginID),
            (Dictionary<string, object> _data) => {
                if (_completeEvent != null) _completeEvent(_data);
            },
            () => {
                if (_failedEvent != null) _failedEvent();
            }));
    }

    /// <summary>
    /// Posts an empty form to urlLoad; only the reply data reaches the callback.
    /// </summary>
    public Coroutine RequestSetLoadTime(System.Action<Dictionary<string, object>> _completeEvent, System.Action _failedEvent = null)
    {
        if (string.IsNullOrEmpty(loginID))
        {
            UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("PLEASE_LOGIN_ANDROID"));
            return null;
        }

        return StartCoroutine(RequestPostProc(string.Format(urlLoad, loginID),
            new WWWForm(),
            (Dictionary<string, object> _data) => {
                if (_completeEvent != null) _completeEvent(_data);
            },
            () => {
                if (_failedEvent != null) _failedEvent();
            }));
    }

    /// <summary>
    /// Fetches from urlLoad and passes result.data through unchanged.
    /// </summary>
    public Coroutine RequestGetLoadTime(System.Action<Dictionary<string, object>> _completeEvent, System.Action _failedEvent = null)
    {
        if (string.IsNullOrEmpty(loginID))
        {
            UIManager.instance.ShowPopupMessage(JsonManager.instance.GetLanguageText("PLEASE_LOGIN_ANDROID"));
            return null;
        }

        return StartCoroutine(RequestGetProc(string.Format(urlLoad, loginID),
            (Dictionary<string, object> _data) => {
                if (_completeEvent != null) _completeEvent(_data);
            },
            () => {
                if (_failedEvent != null) _failedEvent();
            }));
    }
}
