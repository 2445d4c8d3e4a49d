/*
 * Starts the Oculus Platform SDK on Android through the native wrapper, either blocking and
 * returning success or as an asynchronous request; both throw on a null or empty app ID.
 */
namespace Oculus.Platform
{
  using UnityEngine;
  using Oculus.Platform.Models;

  public class AndroidPlatform
  {
    public bool Initialize(string appId)
    {
      if (string.IsNullOrEmpty(appId))
      {
        throw new UnityException("AppID must not be null or empty");
      }

      return CAPI.ovr_UnityInitWrapper(appId);
    }

    public Request<PlatformInitialize> AsyncInitialize(string appId)
    {
      if (string.IsNullOrEmpty(appId))
      {
        throw new UnityException("AppID must not be null or empty");
      }

      return new Request<PlatformInitialize>(
        CAPI.ovr_UnityInitWrapperAsynchronous(appId));
    }
  }
}
