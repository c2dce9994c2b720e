using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    #region interface

    // Client interface for AdLoader.
    public interface IAdLoaderClient
    {
        // Occurs when an ad loader failed to load an ad.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Occurs when a Custom Native ad has loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads an ad.
        void LoadAd(AdRequest request);
    }

    // Client interface for CustomNativeTemplateAd.
    public interface ICustomNativeTemplateClient
    {
        // Returns the template Id for this custom template ad.
        string GetTemplateId();

        // Returns the image corresponding to the key as a byte array. Clients are responsible for
        // converting the byte array to an appropriate image based on language and platform.
        byte[] GetImageByteArray(string key);

        // Returns the available asset names of a custom native template ad.
        List<string> GetAvailableAssetNames();

        // Returns the text corresponding to the key.
        string GetText(string key);

        // Performs a click based on the specified asset.
        void PerformClick(string assetName);

        // Records an impression.
        void RecordImpression();
    }

    #endregion

}
