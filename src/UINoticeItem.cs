/*
 * One entry in the notice window, holding either an image notice or a word notice. ShowImageNotice
 * downloads the picture from the phone asset path and shows it at its pixel size, and
 * ShowWordNotice writes the title and date. A click opens an image notice's web link. For a word
 * notice, a click fetches the detail from the web service, strips HTML tags and a few entities,
 * and shows the text in the owning UINotice's detail label.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Britetro.ServiceSDK.Common;
using LitJson;
using Britetro.ServiceSDK.Data;
using System.Text.RegularExpressions;

public class UINoticeItem : MonoBehaviour {

    public UITexture UITexture_Image;
    public UILabel UILbl_Title;
    public UILabel UILbl_Time;

    public ImageNotice TheImageNotice;
    public WordNotice TheWordNotice;

    [HideInInspector]
    public UINotice NoticeManager;

    /// <summary>
    /// Set while a detail request runs so that repeated clicks don't start a second one. Cleared
    /// when GetNoticeDetail reaches its end.
    /// </summary>
    bool IsLoading;

    void Start()
    {

    }

    public IEnumerator ShowImageNotice()
    {
        if (UITexture_Image != null)
        {
            Debug.LogError("  显示图片公告内容:" + ConfigInfo.URL_PHONE + "/Phone/AssetBundle/" + TheImageNotice.ImgUrl);
            WWW www = new WWW(ConfigInfo.URL_PHONE + "/Phone/AssetBundle/" + TheImageNotice.ImgUrl);
            yield return www;
            // On a download error the texture is left as it was.
            if (www.error != null)
            {
                NGUIDebug.Log("  获取动态的logo出错 error:" + www.error);
                yield break;
            }
            
            UITexture_Image.mainTexture = www.texture;
            UITexture_Image.MakePixelPerfect();
        }
    }

    public void ShowWordNotice()
    {
        UILbl_Title.text = TheWordNotice.Title;

        DateTime theTime;
        // A date that parses is shown in yyyy-MM-dd form, dropping any time part. Otherwise the
        // raw string is shown.
        if (DateTime.TryParse(TheWordNotice.Date, out theTime))
        {
            UILbl_Time.text = theTime.ToString("yyyy-MM-dd");
        }
        else
        {
            UILbl_Time.text = TheWordNotice.Date;
        }

    }

    void OnClick()
    {
        // An image notice takes priority. If TheImageNotice is set, a click never requests detail,
        // and an image notice without WebUrl does nothing.
        if (TheImageNotice != null)
        {
            if (!string.IsNullOrEmpty(TheImageNotice.WebUrl))
            {
                Application.OpenURL(TheImageNotice.WebUrl);
            }
        }
        else if (TheWordNotice != null)
        {
            if (!IsLoading)
            {
                IsLoading = true;
                StartCoroutine(GetNoticeDetail());
            }
        }
    }

    IEnumerator GetNoticeDetail()
    {
        Loading.Instance.ShowLoadingMsg("正在加载中", "获取公告详细内容超时");

        List<Parameter> param = new List<Parameter>();
        param.Add(new Parameter("areaId", ConfigInfo.AreaID.ToString()));
        param.Add(new Parameter("nId", TheWordNotice.ID.ToString()));

        // Every space in the finished URL is removed before the request.
        string webUrl = ConfigInfo.WEB_SERVICE_URL + "/News_Detailed.britetro?" + ParameterUtils.GetParamesQuery(param);
        Debug.Log("  请求公告的详细内容 webUrl:" + webUrl);
        webUrl = webUrl.Replace(" ", string.Empty);
        WWW www = new WWW(webUrl);

        yield return www;
        // The loading message is hidden as soon as the request finishes, before the result is
        // checked.
        Loading.Instance.HideLoadingMsg();

        if (!string.IsNullOrEmpty(www.error))
        {
            Loading.Instance.ShowNoteMsg("获取公告失败！");
        }
        else
        {
            string dataStr = www.text;
            Debug.Log("  @@@@@@@@@ dataStr:" + dataStr);
            JsonData jd = JsonMapper.ToObject(dataStr);

            string code = jd["code"].ToString();
            string msg = jd["msg"].ToString();
            // Only code 1000 opens the detail view. Any other code leaves the list showing, with
            // no message.
            if (code.Equals("1000"))
            {
                NoticeManager.Parent_WordNotice.gameObject.SetActive(false);
                NoticeManager.UILbl_WordNoticeDetail.gameObject.SetActive(true);

                string content = jd["data"]["Content"].ToString();

                // The pattern matches any tag from < to the next >, closing tags included, so
                // "<p>Hi</p>" becomes "Hi".
                string pattern = "</?[^>]*>";

                content =Regex.Replace(content, pattern, string.Empty);

                // Only these four entities are converted; any others stay as written.
                content = Regex.Replace(content, "&nbsp;", " ").Replace("&mdash;","—").Replace("&ldquo;","“").Replace("&rdquo;","”");

                NoticeManager.UILbl_WordNoticeDetail.text = content;
                NoticeManager.UIBtn_Return.gameObject.SetActive(true);
            }
        }

        IsLoading = false;
    }
}
