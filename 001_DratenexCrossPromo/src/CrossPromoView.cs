/*
 * Unity component that displays one banner: LoadBanner fills the texts, points the VideoPlayer at
 * the video and prepares it. The player's prepareCompleted and errorReceived callbacks, subscribed
 * in Awake and removed in OnDestroy, become OnPrepared and OnError. StartPlaying activates the
 * container, plays and raises OnPlaying. Show and Hide toggle the whole GameObject and raise
 * OnShown and OnHide. The events are public delegate fields set to no-op lambdas, so raising them
 * with no subscriber does nothing.
 */
using Dratenex.CrossPromo.Data;
using Dratenex.CrossPromo.UnityInterface;
using Dratenex.Logger;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Dratenex.CrossPromo
{
    [RequireComponent(typeof(CanvasGroup))]
    public class CrossPromoView : MonoBehaviour
    {
        public string Placement => _placement;

        /// <summary>
        /// These are plain fields, not events, so assigning one instead of using += drops the
        /// handlers already attached, including the controller's.
        /// </summary>
        public System.Action OnDetached = () => { };
        public System.Action<string> OnError = _ => { };
        public System.Action OnClicked = () => { };
        public System.Action OnPlaying = () => { };
        public System.Action OnShown = () => { };
        public System.Action OnPrepared = () => { };
        public System.Action OnHide = () => { };
        
        /// <summary>
        /// Raised with true at the start of every LoadBanner, before any video work.
        /// </summary>
        public System.Action<bool> OnWillShowBanner = _ => { };

        [SerializeField]
        private VideoPlayer _videoPlayer;
        [SerializeField]
        private string _placement;
        [SerializeField]
        private Text _headerCopy;
        [SerializeField]
        private Text _footerCopy;
        [SerializeField]
        private Text _ctaButtonCopy;
        [SerializeField]
        private RawImage _videoOutput;
        [SerializeField]
        private GameObject _container;

        /// <summary>
        /// True only after Prepare has completed for the current URL.
        /// </summary>
        public bool IsReadyToPlay => _videoPlayer.isPrepared;

        private void Awake()
        {
            _videoPlayer.errorReceived += VideoPlayerErrorReceived;
            _videoPlayer.prepareCompleted += VideoPlayerReady;
        }

        private void OnDestroy()
        {
            _videoPlayer.errorReceived -= VideoPlayerErrorReceived;
            _videoPlayer.prepareCompleted -= VideoPlayerReady;
        }

        private void VideoPlayerErrorReceived(VideoPlayer source, string message)
        {
            // Errors with this text are swallowed, so the controller never tells the model and the
            // banner is not dropped from the rotation.
            if (message.Contains("Failed to download resource"))
            {
                return;
            }
            OnError?.Invoke(message);
        }
        
        private void VideoPlayerReady(VideoPlayer source)
        {
            OnPrepared?.Invoke();
        }

        public void Show()
        {
            // The GameObject is activated before OnShown fires, so the impression is counted while
            // the view is visible.
            gameObject.SetActive(true);
            OnShown?.Invoke();
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
            // The controller answers OnHide by advancing the model, which can call LoadBanner
            // again on this inactive view.
            OnHide?.Invoke();
        }

        public void LoadBanner(CrossPromoBanner crossPromoBanner)
        {
            OnWillShowBanner?.Invoke(true);
            
            _headerCopy.text = crossPromoBanner.Header;
            _footerCopy.text = crossPromoBanner.Footer;
            _ctaButtonCopy.text = crossPromoBanner.PlayButton;
            
            _videoPlayer.url = UnityWebUtil.CapFolderByName(crossPromoBanner.VideoUrl, "cache");
            // The 1920x1920 texture is created on the first load and reused by every later one.
            if (_videoPlayer.targetTexture == null) _videoPlayer.targetTexture = new RenderTexture(1920, 1920, 0);
            _videoOutput.texture = _videoPlayer.targetTexture;
            // Preparation finishes asynchronously and is reported through prepareCompleted, then
            // OnPrepared, which the controller answers with StartPlaying.
            _videoPlayer.Prepare();
        }

        public void OnBannerClicked()
        {
            OnClicked?.Invoke();
        }

        public void StartPlaying()
        {
            // The container is activated before playback starts, and OnPlaying then makes the
            // controller call Show.
            _container.SetActive(true);
            _videoPlayer.Play();
            OnPlaying?.Invoke();
        }
    }
}
