/*
 * Loads the message table for the chosen language from text assets, formats messages from it, and
 * spawns a text window prefab that matches the language. Lang must be set before GetMessage or
 * CreateTextWindow is used, since setting it fills the table.
 */
using UnityEngine;
using System;

public class LocalizeManager : MonoBehaviour
{
    public TextAsset[] _MessageFiles;
    public GameObject[] _TextWindowPrefabs;
    private Properties _Messages;
    private int _LangIndex;

    public enum Langs { en, ja }

    private Langs _Lang;
    private static LocalizeManager _Instance;

    public static LocalizeManager SharedInstance
    {
        get
        {
            if (_Instance == null)
            {
                // Lazily takes the first LocalizeManager found in the scene. Awake does the same,
                // so the instance exists early.
                _Instance = (FindObjectsOfType(typeof(LocalizeManager))[0] as LocalizeManager);
            }
            return _Instance;
        }
    }

    void Awake()
    {
        if (_Instance == null)
        {
            _Instance = (FindObjectsOfType(typeof(LocalizeManager))[0] as LocalizeManager);
        }
    }

    public Langs Lang
    {
        get { return _Lang; }
        set
        {
            Init(value);
        }
    }

    private void Init(Langs lang)
    {
        _Lang = lang;
        for (int i = 0; i < _MessageFiles.Length; i++)
        {
            TextAsset t = _MessageFiles[i];
            string name = t.name;
            // The language code is the asset name after its last underscore, so messages_ja gives
            // ja. If no asset matches, the previous index is kept, which is 0 at first.
            int index = name.LastIndexOf('_');
            string ext = name.Substring(index + 1);
            if (ext == _Lang.ToString())
            {
                _LangIndex = i;
                break;
            }
        }
        _Messages = new Properties();
        TextAsset lt = _MessageFiles[_LangIndex];
        _Messages.LoadByString(lt.text);
    }

    public string GetMessage(string key, params string[] values)
    {
        // A missing key gives an empty string. Values are format strings whose {0}, {1}
        // placeholders are filled from values.
        string val = (string)_Messages[key];
        if(val == null)
        {
            return string.Empty;
        }
        val = string.Format(val, values);
        return val;
    }
    
    public MenuTextWindowGui CreateTextWindow(string messageKey, params string[] messageValues)
    {
        // Prefabs are picked with the same index as the matching entry in _MessageFiles.
        GameObject prefab = _TextWindowPrefabs[_LangIndex];
        GameObject o = (GameObject)GameObject.Instantiate(prefab);

        MenuTextWindowGui comp = o.GetComponent(typeof(MenuTextWindowGui)) as MenuTextWindowGui;
        
        string message = GetMessage(messageKey, messageValues);
        // This works because Instantiate of an active prefab runs OnEnable, and so Init, which
        // finds the TextMesh before the text is set.
        comp.Text = message;
        
        return comp;
    }
}
