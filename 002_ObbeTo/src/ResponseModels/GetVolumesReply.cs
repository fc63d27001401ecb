/*
 * Wraps volume entries as a VolumeReply array; no other fields.
 */
using ObbeTo.Shared;

namespace ObbeTo.ResponseModels
{
    public class GetVolumesReply
    {
        public VolumeReply[] Volumes { get; set; }
    }
}
