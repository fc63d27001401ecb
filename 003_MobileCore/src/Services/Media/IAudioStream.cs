/*
 * Audio stream contract: Start takes a sample rate and returns a bool Task, Stop is awaited, and
 * byte array chunks arrive through OnBroadcast.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mobile.Core.Services.Media
{
    public interface IAudioStream
    {
        event EventHandler<EventArgs<byte[]>> OnBroadcast;

        int SampleRate { get; }
        int ChannelCount { get; }
        int BitsPerSample { get; }
        IEnumerable<int> SupportedSampleRates { get; }

        Task<bool> Start(int sampleRate);
        Task Stop();
    }
}
