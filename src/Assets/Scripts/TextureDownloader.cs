using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the picture of the current puzzle, downloading it once and keeping it on the device.
/// </summary>
public class TextureDownloader : MonoBehaviour
{
    private ReferenceManager _referenceManager;

    private void Awake()
    {
        _referenceManager = FindObjectOfType<ReferenceManager>();
    }

    public IEnumerator DownloadTexture()
    {
        string gameMode = _referenceManager.ScreenManager.gameMode;
        // For mode "gifs" and puzzle 7 this gives "puzzle7.gif"; every other mode gets ".jpg".
        string fileName = "puzzle" + _referenceManager.ScreenGame.NumberOfPuzzle + (gameMode == "gifs" ? ".gif" : ".jpg");
        string path = Application.persistentDataPath + "/" + gameMode + "/" + fileName;

        // download it unless the lobby or an earlier visit has kept it
        if (!File.Exists(path) || new FileInfo(path).Length == 0)
        {
            WWW www = new WWW("https://puzzles.example/" + gameMode + "/" + fileName);
            yield return www;

            if (www.error != null)
            {
                Debug.Log("Puzzle picture failed: " + www.error);
                www.Dispose();
                PlayerPrefs.SetInt("NoInternet", 1);
                _referenceManager.ScreenManager.LoadInternet();
                yield break;
            }

            // The mode folder may not exist yet; CreateDirectory does nothing if it does.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, www.bytes);
            www.Dispose();
        }

        // LoadImage resizes the texture to the image, so 2x2 is only a starting size.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        GetComponent<RawImage>().texture = texture;
    }
}
