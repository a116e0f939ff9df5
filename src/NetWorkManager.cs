/*
 * Wraps Unity's WWW for GET requests, form POSTs and file downloads, each run as a coroutine on
 * this singleton and reported through a callback. Each request checks connectivity before sending.
 * It then waits in ResponceCheckForTimeOutWWW until the request finishes or its timeout passes,
 * and the result is classed as an error, a success or a timeout. Finished WWW objects are handed
 * to LoadManager's dispose queue. An optional loading object is released through
 * PrefabFactoryFacade after the callback has run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class NetWorkManager : SingletonMonoBehaviour<NetWorkManager> {

	public void Get(string url,DelegateList.OnFinishNetwork onFinishNetwork, GameObject loading = null) {
        StartCoroutine(RequestWWW(url, null, onFinishNetwork, loading));
    }

	public void Post(string url, Dictionary<string,string> param,DelegateList.OnFinishNetwork onFinishNetwork, GameObject loading = null,float timeOutSec = 10.0f) {
        StartCoroutine(RequestWWW(url, param, onFinishNetwork, loading,timeOutSec));
    }

    public void LoadByteArrayFromUrl(string url, string path,float timeOutSec, Action<bool,string> onFinishDownloadByteArray, bool isZip = false)
    {
        StartCoroutine(LoadByteArrayFromUrlCoroutine(url,path,timeOutSec,onFinishDownloadByteArray, isZip));
    }
    public IEnumerator LoadByteArrayFromUrlCoroutine(string url, string path, float timeOutSec, Action<bool,string> onFinishDownloadByteArray, bool isZip = false)
    {

        // すでにダウンロード済みであれば、ここで終了
        if (IxdaLixUtil.HasFile(path) && onFinishDownloadByteArray != null)
        {
            // A file already present at path counts as success, and no request is made. This
            // shortcut is taken only when a callback is given.
            onFinishDownloadByteArray(true,path);
            yield break;
        }

        if (!IxdaLixUtil.IsOnline())
        {
            if (onFinishDownloadByteArray != null)
            {
                onFinishDownloadByteArray(false, path);
            }
            yield break;
        }

        // WWWオブジェクトの作成
        WWW www = new WWW(url);
        // Suspends this coroutine until the download finishes or timeOutSec elapses.
        yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, timeOutSec));

        // エラー検知
        if (www.error != null)
        {
            Debug.LogError("url:" + url);
            Debug.LogError("error:" + www.error);
            if (onFinishDownloadByteArray != null)
            {
                onFinishDownloadByteArray(false,path);
            }
        }
        else if ( www.isDone )
        {
            // Success is reported only after WriteFile has written the bytes. A write exception is
            // reported as a failure with the same path.
            WriteFile(path,www,onFinishDownloadByteArray);
        }
        else
        {
            // Having neither an error nor completion means the timeout loop gave up.
            Debug.LogError("timeout" + url);
            if (onFinishDownloadByteArray != null)
            {
                onFinishDownloadByteArray(false, path);
            }
        }
        SingletonMonoBehaviour<LoadManager>.Instance.AddDisposeWWWQueue(www);
        yield break;
    }
    private void WriteFile(string path, WWW www,Action<bool,string> onFinishDownloadByteArray)
    {
        try
        {
            File.WriteAllBytes(path, www.bytes);
            if (onFinishDownloadByteArray != null)
            {
                onFinishDownloadByteArray(true, path);
            }
        }
        catch (Exception)
        {
            if (onFinishDownloadByteArray != null)
            {
                onFinishDownloadByteArray(false, path);
            }
        }
    }
    private IEnumerator RequestWWW(string url,Dictionary<string,string> param,DelegateList.OnFinishNetwork onFinishNetwork, GameObject loading = null,float timeOutSec = 10f) {
        float startTime = Time.realtimeSinceStartup;
        WWW www;

        if ( !IxdaLixUtil.IsOnline() )
        {
            if (onFinishNetwork != null)
            {
                onFinishNetwork(false, "offline" );
            }
            if (loading != null)
            {
                SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(loading);
            }
            yield break;
        }
        // With parameters, the request is sent as a form POST with each dictionary entry as a
        // field. Without them, it is a plain GET.
        if (param != null)
        {
            WWWForm form = new WWWForm();
            foreach (string par in param.Keys)
            {
                form.AddField(par, param[par]);
            }
            www = new WWW(url, form);
        }
        else
        {
            www = new WWW(url);
        }
        yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, timeOutSec));

        bool success;
        string result;
        // An error takes precedence over completion. The callback receives the error text, the
        // response text or the literal "timeout".
        if (www.error != null)
        {
            success = false;
            result = www.error;
            Debug.Log("url" + url);
            Debug.Log("result" + result);
        }
        else if (www.isDone)
        {
            success = true;
            result = www.text;

        }
        else
        {
            success = false;
            result = "timeout";
        }
        if (onFinishNetwork != null)
        {
            onFinishNetwork(success, result);
        }
        if (loading != null)
        {
            SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(loading);

        }
        // The offline path returns before any WWW exists, so only this path queues one for
        // disposal.
        SingletonMonoBehaviour<LoadManager>.Instance.AddDisposeWWWQueue(www);

    }
    //an IEnumerator type 
    //使用後は、LoadManagerでDLしたWWWを破棄する必要あり
    public IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout){
        //this is a Coroutine

        float requestTime = Time.time;

        // Elapsed time is measured with Time.time, which follows the time scale. After the loop
        // ends, one more frame is yielded.
        while (!www.isDone) {
            if (Time.time - requestTime < timeout)
                yield return null;
            else {
                Debug.LogWarning("TimeOut");
                break;
            }
        }
        yield return null;
    }
}
