/*
 * Fetches a JSON configuration once in Start, rejects an empty body, deserializes it into RawData
 * and publishes the converted Data through a BehaviorSubject. ObserveNextData hands each
 * subscriber the first non-null Data, even when it subscribes after the value arrived, then
 * completes. A failed request only logs a warning, so subscribers keep waiting until OnDestroy
 * completes the subject. The component is reached through Instance, and only the object
 * IsSharedInstance accepts tears the subject down.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UniRx;
using UniRx.Triggers;

public class CloudDatastore : MonoBehaviour
{
    [Serializable]
    class RawData
    {
        public string ad_inter_admob;
        public string ad_inter_fb;
        public string splash_type; // "fb" | "admob" | ""
        
        public RawData(){}

        public Data ToData()
        {
            int ad_inter_admob;
            // TryParse leaves 0 when the text is missing, empty or not a number, so such a field
            // gives a weight of 0.
            int.TryParse(this.ad_inter_admob, out ad_inter_admob);

            int ad_inter_fb;
            int.TryParse(this.ad_inter_fb, out ad_inter_fb);

            return new Data(ad_inter_admob, ad_inter_fb, splash_type);
        }
    }

    public class Data
    {
        public enum InterstitialAdType
        {
            Unknown = -1,
            AdMob = 0,
            Facebook = 1,
        }

        Omikuji interstitialOmikuji;
        string splashType;

        public Data(int ad_inter_admob, int ad_inter_fb, string splash_type)
        {
            // おみくじ
            var omiBuilder = new OmikujiBuilder();
            // The order of these calls lines up with the AdMob = 0 and Facebook = 1 values that
            // RandomInterstitialAdType casts to.
            omiBuilder.AddPercent(ad_inter_admob);
            omiBuilder.AddPercent(ad_inter_fb);
            interstitialOmikuji = omiBuilder.ToOmikuji(int.MaxValue);

            this.splashType = splash_type;
        }

        /// <summary>
        /// 現在表示するインタースティシャル広告の種別をランダムに返します。
        /// </summary>
        public InterstitialAdType RandomInterstitialAdType()
        {
            return (InterstitialAdType) interstitialOmikuji.ChooseOne();
        }

        /// <summary>
        /// スプラッシュ広告を fb で表示するのか admob で表示するのかを個別設定します。
        /// "fb" | "admob" | ("fb"でも"admob"でもない)
        /// </summary>
        public string GetSplashType()
        {
            return splashType;
        }

        static string FormatOmikuji(Omikuji omikuji)
        {
            var sb = new StringBuilder();

            int sum = 0;
            foreach (int item in omikuji.P)
            {
                sb.Append(item);
                sb.Append('+');
                sum += item;
            }
            sb.Length -= 1;
            sb.Append('/');
            sb.Append(omikuji.N);

            var remain = sum - omikuji.N;
            sb.AppendFormat("({0:+0;-#})", remain);

            return sb.ToString();
        }
    }

    private static string GetDataUrl()
    {
        return string.Format("http://data.example/data?name=Lighbike_android&ver={0}", GetVersion());
    }

    public static CloudDatastore Instance
    {
        get { return SingletonModule<CloudDatastore>.SharedInstance(); }
    }

    BehaviorSubject<Data> dataSubject = new BehaviorSubject<Data>(null);
    public IObservable<Data> ObserveNextData()
    {
        // The null seed is filtered out, and Take(1) ends each subscription after the first real
        // Data, which is replayed at once to late subscribers.
        return dataSubject
            .Where(data => data != null)
            .Take(1);
    }

    static string GetVersion()
    {
        return AndroidVersion.GetVersionCode().ToString();
    }

    void Awake()
    {
        if (!SingletonModule<CloudDatastore>.OnAwake(this)) return;
    }


    void OnDestroy()
    {
        if (!SingletonModule<CloudDatastore>.IsSharedInstance(this)) return;

        try
        {
            // Completing first lets waiting ObserveNextData subscribers finish; the finally block
            // disposes the subject even if an observer throws.
            dataSubject.OnCompleted();
        }
        finally
        {
            dataSubject.Dispose();
        }
    }

    void Start()
    {
        Observable
            .Using(() => UnityWebRequest.Get(GetDataUrl()), req => ObservableWebRequest.SendAsync(req, false))
            .Select(req => req.downloadHandler.text)
            .Do(json =>
            {
                if (string.IsNullOrEmpty(json))
                {
                    // An empty body becomes an error, so the error handler logs it and no Data is
                    // published.
                    throw new InvalidOperationException();
                }
            })
            .Subscribe(json =>
            {
                // 戻り値をデシリアライズ
                var rawData = JsonUtility.FromJson<RawData>(json);
                dataSubject.OnNext(rawData.ToData());
            }, e =>
            {
                Debug.LogWarning("cloud datastore failed: " + e, this);
            })
            .AddTo(gameObject);
    }

    void OnApplicationQuit()
    {
        SingletonModule<CloudDatastore>.OnApplicationQuit();
    }
}
