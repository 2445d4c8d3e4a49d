using UnityEngine;
using UnityEngine.Rendering;
using System;

namespace Oculus.Platform
{
  /// <summary>
  /// Start and Stop bracket capture. Update returns a float array per call.
  /// </summary>
  public interface IMicrophone
  {
    void Start();

    void Stop();

    float[] Update();
  }

  // This interface is for people who would like to provide their own buffering for
  // platform's VoIP system.
  public interface IVoipPCMSource
  {
    // PeekSizeElements gets the size of the data block the next call to
    // getPCM should be with, should the VoIP system be running.
    // If the size is known, return the number of elements rather then 0.
    // The VOIP system will soon call getPCM.
    int PeekSizeElements();

    // GetPCM is called by the VOIP thread.
    // providing a non-blocking buffer of length size
    // size is based on a call to PeekSizeElements() - if this function returns 0,
    // size should be based on the underlying data (e.g. the device buffer)
    //
    // fill the dest array with as much data as is available
    // and return the count available.
    // Return 0 if you were unable to provide data (underflow) (the network layer will insert silence).
    // Return -1 to indicate an error and to have the VoIP system shut down the microphone.
    int GetPCM(float[] dest, int length);

    // this SenderID will uniquely identify the sound clip via the CAPI interface for VoIP.
    // call this first, before using getPCM
    void SetSenderID(UInt64 senderID);

    // called before peeksize by the message thread, temporaries
    // should be allocated here to reduce garbage
    // implement but do nothing if willing to allocate temporary data for each call
    // to PeekSize
    void Update();
  }
}
