/*
 * Adds to the hardware reading switches which stored picture or video fills the display
 * background, given by its id and its type. It raises a change notice on every set. Because it
 * derives from MessageDisplayModel, it also carries all of those switches.
 */
using System;
using System.Xml.Serialization;

namespace MiteRex.Model
{
    [Serializable]
    public class MediaDisplayModel:MessageDisplayModel
    {
        private string _mediaId="";
        /// <summary>
        /// Starts at 1, which the property note marks as video, so a new instance reads as video
        /// until it is set.
        /// </summary>
        private int _mediaType=1;

        /// <summary>
        /// 图片或视频Id
        /// </summary>
        public string MediaId
        {
            get => _mediaId;
            // Unlike the guarded setters in the base class, this raises a notice even when the
            // value has not changed.
            set
            {
                _mediaId = value;
                RaisePropertyChanged(nameof(MediaId));
            }
        }

        /// <summary>
        /// 此背景是图片还是视频，1为视频，0为图片
        /// </summary>
        public int MediaType
        {
            get => _mediaType;
            set
            {
                _mediaType = value;
                RaisePropertyChanged(nameof(MediaType));
            }
        }

        public MediaDisplayModel()
        {
        }
    }
}
