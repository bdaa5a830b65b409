/*
 * Fills a scroll list with other apps described by a JSON file downloaded from a fixed address.
 * RecommendAppList retries the download once a second until it is fetched and parsed, then creates
 * a RecommendAppRow for each entry except the excluded ID. Each row shows its title and subtitle
 * at once, loads its icon in its own retry loop, and opens the store page on click. The
 * serializable classes mirror the JSON, and AppInfo's properties pick the text for the device's
 * language and platform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace RecommendApp
{
    public class RecommendAppList : MonoBehaviour
    {

        const string jsonUrl = "https://apps.example/recommend_apps/recommend-apps.json";

        [SerializeField]
        private GameObject recommendAppRowPrefab;
        [SerializeField]
        private GameObject scrollViewContent;
        [SerializeField]
        private GameObject loading;
        [SerializeField]
        private string excludeAppId;

        /// <summary>
        /// Both references are needed to build rows. Without either one, nothing is downloaded.
        /// </summary>
        void Start()
        {
            if (recommendAppRowPrefab == null)
            {
                Debug.LogWarning("recommendAppRowPrefab is null");
                return;
            }
            if (scrollViewContent == null)
            {
                Debug.LogWarning("scrollViewContent is null");
                return;
            }

            StartCoroutine(loadRecommendApps());
        }

        private IEnumerator loadRecommendApps()
        {
            var isContinuation = true;
            // Loops until one attempt succeeds. A network or HTTP error, a status other than 200,
            // or an exception while parsing or building rows leads to a one second wait and
            // another try, with no limit on attempts.
            while (isContinuation)
            {
                var request = UnityWebRequest.Get(jsonUrl);
                yield return request.SendWebRequest ();
                
                if (!request.isHttpError && !request.isNetworkError)
                {
                    if (request.responseCode == 200)
                    {
                        var responseText = request.downloadHandler.text;

                        try
                        {
                            // JsonUtility fills only public fields of serializable classes, so the
                            // field names here and in AppInfo must match the JSON keys.
                            RecommendInfo recommendInfo = JsonUtility.FromJson<RecommendInfo>(responseText);

                            setRecommendInfo(recommendInfo);

                            isContinuation = false;
                        }
                        catch (System.Exception ex)
                        {
                            Debug.LogError(ex);
                        }
                    }
                }
                // Each request is disposed whether it succeeded or not, since a new one is created
                // for every attempt.
                request.Dispose();

                if (isContinuation)
                {
                    yield return new WaitForSeconds(1);
                }
            }

            // The loading indicator is hidden only after a successful load.
            if (loading != null)
            {
                loading.SetActive(false);
            }
        }

        private void setRecommendInfo(RecommendInfo recommendInfo)
        {
            foreach (var appInfo in recommendInfo.app_info)
            {
                //　指定したアプリは作成しない
                if (appInfo.id == excludeAppId)
                {
                    continue;
                }

                var go = Instantiate(recommendAppRowPrefab);
                var rar = go.GetComponent<RecommendAppRow>();

                if (rar == null)
                {
                    Debug.LogWarning("RecommendAppRow is not attached to prefab.");
                    continue;
                }

                rar.SetRecommendApp(appInfo);

                go.transform.SetParent(scrollViewContent.transform);
                // SetParent keeps the world transform by default, which can change scale under a
                // scaled canvas, so scale is reset to 1 after parenting.
                go.transform.localScale = Vector3.one;
            }
        }
    }

    public class RecommendAppRow : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Button button;
        [SerializeField]
        private UnityEngine.UI.Text titleText;
        [SerializeField]
        private UnityEngine.UI.Text subTitleText;
        [SerializeField]
        private UnityEngine.UI.Image iconImage;

        private AppInfo appInfo;

        void Start()
        {
            if (button != null)
            {
                // appInfo is checked because a click can arrive before SetRecommendApp has
                // supplied the data.
                button.onClick.AddListener(() =>
                {
                    if (appInfo != null)
                    {
                        Application.OpenURL(appInfo.store_url_text);
                    }
                });
            }
        }

        public void SetRecommendApp(AppInfo appInfo)
        {
            this.appInfo = appInfo;

            if (titleText != null)
            {
                titleText.text = appInfo.title;
            }

            if (subTitleText != null)
            {
                subTitleText.text = appInfo.sub_title_text;
            }

            if (iconImage != null)
            {
                // The icon stays hidden until its texture has loaded, so no empty image shows.
                iconImage.gameObject.SetActive(false);
                StartCoroutine(loadIconImage(appInfo.icon_url_text));
            }
        }
        private IEnumerator loadIconImage(string iconImageUrl)
        {
            var isContinuation = true;
            while (isContinuation)
            {

                var request = UnityWebRequest.Get(iconImageUrl);
                // A readable texture handler is attached so that the downloaded bytes decode into
                // a texture.
                var downloadTexture = new DownloadHandlerTexture(true);

                request.downloadHandler = downloadTexture;
                yield return request.SendWebRequest();
                if (request.isHttpError || request.isNetworkError || request.responseCode != 200)
                {
                    request.Dispose();
                    // Failed icon downloads retry every second with no limit.
                    yield return new WaitForSeconds(1);
                    continue;
                }

                iconImage.gameObject.SetActive(true);

                var tex = downloadTexture.texture;
                // The sprite covers the whole texture, with its pivot at the bottom-left corner.
                iconImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 1f);
                request.Dispose();
                isContinuation = false;
            }
        }
    }

    public class Environment
    {
        /// <summary>
        /// Read once when the class is first used, so AppInfo's properties always see the same
        /// language and platform.
        /// </summary>
        public static SystemLanguage Language = Application.systemLanguage;
        public static RuntimePlatform Platform = Application.platform;
    }


    [System.Serializable]
    public class RecommendInfo
    {
        public List<AppInfo> app_info;
    }

    [System.Serializable]
    public class AppInfo
    {
        public string id;
        public string title;
        public SubTitle sub_title;
        public IconUrl icon_url;
        public StoreUrl store_url;

        public string sub_title_text
        {
            get
            {
                // Japanese devices get the jp subtitle; every other language falls back to en.
                if (Environment.Language == SystemLanguage.Japanese)
                {
                    return sub_title.jp;
                }
                return sub_title.en;
            }
        }

        public string icon_url_text
        {
            get
            {
                // Only iPhone builds get the ios URL. Android and all other platforms, the editor
                // included, get the android one.
                if (Environment.Platform == RuntimePlatform.IPhonePlayer)
                {
                    return icon_url.ios;
                }
                return icon_url.android;
            }
        }
        public string store_url_text
        {
            get
            {
                if (Environment.Platform == RuntimePlatform.IPhonePlayer)
                {
                    return store_url.ios;
                }
                return store_url.android;
            }
        }
    }

    [System.Serializable]
    public class SubTitle
    {
        public string jp;
        public string en;
    }

    [System.Serializable]
    public class IconUrl
    {
        public string ios;
        public string android;
    }

    [System.Serializable]
    public class StoreUrl
    {
        public string ios;
        public string android;
    }

}
