/*
 * Records microphone voice clips, saves them as WAV files in an app-private sounds folder, uploads
 * them to a server, and downloads and plays clips by name. Start picks the first microphone.
 * record begins a clip, and saveVoiceChat trims it to the recorded length, writes it and hands the
 * bytes to uploadVoiceChat, while cancelRecord stops it without saving. Uploads and downloads run
 * in coroutines, send an encrypted JSON body, retry up to three times and report results through
 * the static events. Downloaded files are cached under getSoundsPath, and compactDirectory removes
 * the oldest ones once the folder grows past LIMIT_SIZE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Random = UnityEngine.Random;

public class VoiceRecord : MonoBehaviour
{
    /// <summary>
    /// Upload endpoint; _uploadVoiceChat posts the encrypted metadata and the raw WAV bytes here.
    /// </summary>
    public static string LinkUpload = "http://voicechat.example/vc/vc_up.php";
    public static string LinkDownload = "http://voicechat.example/vc/vc_down.php";

    /// <summary>
    /// Upload callback: on success msg is the server file name and time is the clip length in whole
    /// seconds; on failure msg is the last result and time is 0.
    /// </summary>
    public delegate void uploadVC(string msg, int time);
    public static event uploadVC onUploadVCSuccess;
    public static event uploadVC onUploadVCFailed;

    public delegate void downloadingVC(int progress);
    public static event downloadingVC onDownloading;
 
    public delegate void downloadVC();
    public static event downloadVC onDownloadSuccess;
    public static event downloadVC onDownloadFailed;

    /// <summary>
    /// Byte cap for the sounds folder, compared in compactDirectory against the recursive DirSize
    /// total.
    /// </summary>
    static long LIMIT_SIZE = 20971520;
    /// <summary>
    /// playSoundByFileName prepends this to a local path to build a URL, and _playSoundByFileName
    /// strips it again to get the file path back.
    /// </summary>
    public static string prefixPath = "file://";
    /// <summary>
    /// Stays empty when no microphone exists, and every recording method checks for that.
    /// </summary>
    private string deviceName = String.Empty;

    private AudioClip audioClip;
    private AudioSource audioSource;

    void Start()
    {
        // Each downloaded or cached clip is played through the source created here.
        audioSource = gameObject.AddComponent<AudioSource>();
        // Only the first device is used, because the loop breaks after one.
        foreach (string device in Microphone.devices)
        {
            deviceName = device;
            break;
        }
    }

    /// <summary>
    /// Whole seconds since the Unix epoch in UTC; it names saved recordings and goes into request
    /// bodies, and the upload reply must echo it back.
    /// </summary>
    public int getTimeStamp()
    {
        System.DateTime foo = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        int timeStamp = (int)(DateTime.UtcNow - foo).TotalSeconds;
        return timeStamp;
    }

    /// <summary>
    /// Asks the current Android activity for its internal files directory through JNI, then returns
    /// that path plus "/sounds" and creates the folder if needed. If a JNI call throws, the
    /// exception is logged and the base stays empty, so the result is "/sounds".
    /// </summary>
    public string getSoundsPath()
    {
        string tmp_voiceFilesPath = "";
        try
        {
            // Tap into the Files Directory.
            IntPtr contextclassID = AndroidJNI.FindClass("android/content/ContextWrapper");
            IntPtr methodID = AndroidJNIHelper.GetMethodID(contextclassID, "getFilesDir", "()Ljava/io/File;");
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    IntPtr fileObj = AndroidJNI.CallObjectMethod(jo.GetRawObject(), methodID, new jvalue[0]);
                    IntPtr fileclassID = AndroidJNI.FindClass("java/io/File");
                    IntPtr apID = AndroidJNIHelper.GetMethodID(fileclassID, "getAbsolutePath", "()Ljava/lang/String;");

                    tmp_voiceFilesPath = AndroidJNI.CallStringMethod(fileObj, apID, new jvalue[0]);
                    // A null path from Java falls back to a fixed app-data folder.
                    if (tmp_voiceFilesPath != null)
                    {
                        Debug.Log("Got internal path: " + tmp_voiceFilesPath);
                    }
                    else
                    {
                        Debug.Log("Using fallback path");
                        tmp_voiceFilesPath = "data/data/com.example.voicegame/files";
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }

        tmp_voiceFilesPath = tmp_voiceFilesPath + "/sounds";

        if (!Directory.Exists(tmp_voiceFilesPath))
        {
            Directory.CreateDirectory(tmp_voiceFilesPath);
        }

        return tmp_voiceFilesPath;
    }

    #region download sound file

    /// <summary>
    /// Example: "123" becomes "123.wav", and the coroutine gets prefixPath + soundsPath +
    /// "/123.wav". A name that resolves outside the sounds folder raises onDownloadFailed instead.
    /// </summary>
    public void playSoundByFileName(string file)
    {
        if (!file.Contains(".wav"))
        {
            file += ".wav";
        }
        string path = getSoundsPath();
        if (!isInsideFolder(path, file))
        {
            Debug.Log("Invalid sound file name: " + file);
            if (onDownloadFailed != null)
            {
                onDownloadFailed();
            }
            return;
        }
        string url = prefixPath + path + "/" + file;
        Debug.Log(url);
        StartCoroutine(_playSoundByFileName(url));
    }

    /// <summary>
    /// Resolves both paths to absolute form and requires the file's path to start with the folder
    /// plus one trailing separator, so "../x.wav" and a sibling folder such as "sounds2" are both
    /// rejected.
    /// </summary>
    private static bool isInsideFolder(string folder, string file)
    {
        string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(Path.Combine(folder, file));
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Plays a cached file, or downloads it first if it is not on disk. Up to three download
    /// attempts run 2 seconds apart. On success the bytes are written to the local path,
    /// onDownloadSuccess fires and the folder is compacted.
    /// </summary>
    IEnumerator _playSoundByFileName(string url)
    {
        string path = string.Empty;
        // Removing the prefix turns the URL back into the local file path used for File.Exists,
        // writing and reading.
        if (prefixPath != string.Empty)
        {
            path = url.Replace(prefixPath, string.Empty);
        }
        else
        {
            path = url;
        }

        bool downloaded = false;
        if (!File.Exists(path))
        {
            int counter = 0;

            while (counter < 3)
            {
                Debug.Log("Downloading sound file ...");

                WWWForm form = new WWWForm();
                PlatformJSON json = new PlatformJSON();
                System.IO.FileInfo fi = new System.IO.FileInfo(url);
                // The id sent to the server is the file name without ".wav", for example "123" for
                // ".../sounds/123.wav". The hash covers that id followed by the timestamp.
                json["fileId"] = fi.Name.Replace(".wav", string.Empty);
                json["timestamp"] = getTimeStamp().ToString();
                json["h"] = MTPlatformEnc.GenerateHash(json["fileId"].ToString() + json["timestamp"].ToString());

                form.AddField("body", MTPlatformEnc.Encrypt(json.serialized));

                WWW www = new WWW(LinkDownload, form);
                // Progress is polled once per fixed update while the request runs.
                while (!www.isDone)
                {
                    yield return new WaitForFixedUpdate();
                    Debug.Log(www.progress);
                    if (onDownloading != null)
                    {
                        onDownloading((int)(www.progress * 100));
                    }
                }

                if (www.error == null)
                {
                    File.WriteAllBytes(path, www.bytes);
                    if (onDownloadSuccess != null)
                    {
                        onDownloadSuccess();
                    }
                    downloaded = true;

                    compactDirectory();

                    break;
                }
                else
                {
                    Debug.Log(www.error);
                    counter++;
                    yield return new WaitForSeconds(2f);
                }
            }
        }
        else
        {
            downloaded = true;
        }

        // The WAV is decoded and played as a mono clip at its own sample rate, using only the left
        // channel.
        if (downloaded)
        {
            Debug.Log("URL : " + url);
            byte[] sBytes = System.IO.File.ReadAllBytes(path);
            Wav wav = new Wav();
            wav.loadWav(sBytes);

            AudioClip tmpClip = AudioClip.Create("vc", wav.SampleCount, 1, wav.Frequency, false, false);
            tmpClip.SetData(wav.LeftChannel, 0);
            audioSource.clip = tmpClip;
            audioSource.Play();
        }
        else
        {
            // Reached after three failed attempts.
            if (onDownloadFailed != null)
            {
                onDownloadFailed();
            }
        }

        yield return new WaitForFixedUpdate();
    }

    #endregion

    #region clear out some file if it's oversize

    /// <summary>
    /// Delete some old file if size of the directory is greater than LIMIT_SIZE
    /// </summary>
    void compactDirectory()
    {
        // Deletes the oldest files by creation time until at least the excess is freed. Example:
        // with 21,000,000 bytes in the folder, freeSize is 28,480, and files are deleted one by
        // one until their sizes add up to 28,480 or more. Only top-level files are deleted, though
        // DirSize also counts subfolders.
        string path = getSoundsPath();
        DirectoryInfo dir = new DirectoryInfo(path);
        long dirSize = DirSize(dir);

        long freeSize = 0;
        if (dirSize > LIMIT_SIZE)
        {
            freeSize = dirSize - LIMIT_SIZE;
        }

        if (freeSize > 0)
        {
            List<System.IO.FileInfo> files = new List<System.IO.FileInfo>();
            System.IO.FileInfo[] sizeFile = dir.GetFiles();
            foreach (System.IO.FileInfo f in sizeFile)
            {
                files.Add(f);
            }

            files.Sort(
                delegate(System.IO.FileInfo x, System.IO.FileInfo y)
                {
                    return x.CreationTimeUtc.CompareTo(y.CreationTimeUtc);
                });
            Debug.Log("after sort");
            foreach (System.IO.FileInfo f in files)
            {
                long fileSize = f.Length;
                f.Delete();
                freeSize -= fileSize;
                if (freeSize <= 0)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sums the file sizes in this directory and, recursively, in every subdirectory.
    /// </summary>
    public static long DirSize(DirectoryInfo d)
    {
        long size = 0;
        System.IO.FileInfo[] fis = d.GetFiles();
        foreach (System.IO.FileInfo fi in fis)
        {
            size += fi.Length;
        }

        DirectoryInfo[] dis = d.GetDirectories();
        foreach (DirectoryInfo di in dis)
        {
            size += DirSize(di);
        }
        return size;
    }
    #endregion

    #region recording VC

    public void record()
    {
        StartCoroutine(_record());
    }

    /// <summary>
    /// Starts a non-looping 10-second recording at 14000 Hz into audioClip, unless the device is
    /// already recording.
    /// </summary>
    IEnumerator _record()
    {
        if (deviceName == string.Empty)
        {
            Debug.Log("No Microphone");
        }
        else
        {
            if (!Microphone.IsRecording(deviceName))
            {
                Debug.Log("Recording on " + deviceName);

                audioClip = Microphone.Start(deviceName, false, 10, 14000);

                yield return new WaitForFixedUpdate();
            }
        }
    }

    /// <summary>
    /// Stops the microphone without saving; audioClip keeps whatever was captured.
    /// </summary>
    public void cancelRecord()
    {
        if (deviceName == string.Empty)
        {
            Debug.Log("No Microphone");
        }
        else
        {
            if (Microphone.IsRecording(deviceName))
            {
                Microphone.End(deviceName);
                Debug.Log("cancelled by user");
            }
        }
    }

    public void saveVoiceChat(string uniqueId, string nickname, string serverId = "")
    {
        StartCoroutine(_saveVoiceChat(uniqueId, nickname, serverId));
    }

    /// <summary>
    /// Reads the sample position while the microphone is still running, then stops recording. A
    /// nonzero position trims the clip to that many samples, so a 3-second take at 14000 Hz keeps
    /// 42,000 of 140,000 samples; zero keeps the whole clip. The clip is then saved as
    /// "&lt;timestamp&gt;.wav" in the sounds folder, and its bytes and whole-second length go to
    /// uploadVoiceChat.
    /// </summary>
    IEnumerator _saveVoiceChat(string uniqueId, string nickname, string serverId = "")
    {
        if (deviceName == string.Empty)
        {
            Debug.Log("No Microphone");
        }
        else
        {
            int lastPosition = Microphone.GetPosition(deviceName);
            float length = audioClip.length;
            if (Microphone.IsRecording(deviceName))
            {
                Microphone.End(deviceName);
            }

            if (lastPosition != 0)
            {
                float[] samples = new float[lastPosition];

                audioClip.GetData(samples, 0);
                AudioClip tmpAudioClip = AudioClip.Create(
                    audioClip.name, samples.Length, audioClip.channels, audioClip.frequency, false, false);

                tmpAudioClip.SetData(samples, 0);
                audioClip = tmpAudioClip;
            }

            string file = getTimeStamp().ToString();

            string filepath = getSoundsPath() + "/" + file + ".wav";
            SaveWav.Save(filepath, audioClip);

            int time = (int)(audioClip.length);

            byte[] bytesToEncode = File.ReadAllBytes(filepath);

            uploadVoiceChat(uniqueId, serverId, nickname, filepath, time, bytesToEncode);
        }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// tempFile carries the local WAV path, and the server must echo it back along with the other
    /// fields.
    /// </summary>
    public void uploadVoiceChat(string uniqueId, string serverId, string nickname, string tempFile, int time, byte[] data)
    {
        PlatformJSON json = new PlatformJSON();
        json["uniqueId"] = uniqueId;
        json["serverId"] = serverId;
        json["nickname"] = nickname;
        json["length"] = time;
        json["tempFile"] = tempFile;
        json["timestamp"] = getTimeStamp().ToString();

        StartCoroutine(_uploadVoiceChat(json, data));
    }

    /// <summary>
    /// Each attempt posts the encrypted JSON as "body" and the WAV bytes as "data". A reply counts
    /// only if it decrypts and echoes uniqueId, timestamp, serverId, nickname and tempFile. In that
    /// case result becomes the server's fileName; any other reply leaves result empty, so the loop
    /// tries again.
    /// </summary>
    IEnumerator _uploadVoiceChat(PlatformJSON json, byte[] data)
    {
        string result = string.Empty;

        int counter = 0;
        int length = json.ToInt("length");

        // At most three attempts, one second apart; the loop also ends once a matching reply is
        // decrypted.
        while (result == string.Empty && counter < 3)
        {
            WWWForm form = new WWWForm();
            form.AddField("body", MTPlatformEnc.Encrypt(json.serialized));

            string encodedText = Convert.ToBase64String(data);
            form.AddBinaryData("data", data);

            byte[] rawData = form.data;

            Debug.Log("Sending data : " + data.Length);
            Debug.Log("Sending data  RAW : " + rawData.Length);
            
            WWW www = new WWW(LinkUpload, form);

            while (!www.isDone)
            {
                yield return new WaitForFixedUpdate();
            }

            Debug.Log(www.text);

            if (www.text != string.Empty)
            {
                result = www.text;
                result = MTPlatformEnc.Decrypt(result);

                if (result != string.Empty)
                {
                    PlatformJSON jsonResult = new PlatformJSON(result);
                    if (
                        json["uniqueId"].Equals(jsonResult["uniqueId"]) &&
                        json["timestamp"].Equals(jsonResult["timestamp"]) &&
                        json["serverId"].Equals(jsonResult["serverId"]) &&
                        json["nickname"].Equals(jsonResult["nickname"]) &&
                        json["tempFile"].Equals(jsonResult["tempFile"]))
                    {

                        result = jsonResult["fileName"].ToString();

                        //copying to voice directory

                        System.IO.FileInfo fi = new System.IO.FileInfo(json["tempFile"].ToString());
                        // Copies the temp recording into the sounds folder under the server's name
                        // only if that name stays inside the folder. The temp file is deleted
                        // either way.
                        string soundsPath = getSoundsPath();
                        if (isInsideFolder(soundsPath, result))
                        {
                            fi.CopyTo(soundsPath + "/" + result);
                        }
                        fi.Delete();

                        if (result != string.Empty)
                        {
                            break;
                        }
                    }
                    else
                    {
                        result = string.Empty;
                    }
                }
            }

            counter++;
            yield return new WaitForSeconds(1f);
        }

        // An empty result or "0" counts as failure, and failure handlers receive the result and a
        // length of 0.
        if (result != string.Empty && result != "0")
        {
            if (onUploadVCSuccess != null)
            {
                onUploadVCSuccess(result, length);
            }
        }
        else if (onUploadVCFailed != null)
        {
            onUploadVCFailed(result, 0);
        }
    }

    #endregion
}
