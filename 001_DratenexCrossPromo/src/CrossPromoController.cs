/*
 * Connects a CrossPromoModel to one bound CrossPromoView, forwarding view events to the model's
 * counters and rotation and to analytics, and model events back to the view. One banner runs this
 * way: the model fires OnCrossPromoLoaded, the view loads and prepares the video, OnPrepared
 * starts playback, OnPlaying shows the view and OnShown counts an impression. Hiding asks the
 * model for the next banner, which restarts the chain. Bind must run before the model fetches, or
 * a loaded banner reaches no view.
 */
using Dratenex.CrossPromo.Analytics;
using Dratenex.CrossPromo.Data;
using Dratenex.Logger;

namespace Dratenex.CrossPromo
{
    public class CrossPromoController
    {
        private readonly CrossPromoModel _model;
        private CrossPromoView _view;
        private CrossPromoAnalytics _crossPromoAnalytics;

        /// <summary>
        /// Delegates to the model, which checks the repeat, impression and click limits of its
        /// current banner data.
        /// </summary>
        public bool CanShowBanner => _model.CanShowBanner;

        public bool HasBanner => _model.CurrentBanner != null;

        public CrossPromoController(CrossPromoModel model)
        {
            _model = model;
        }

        /// <summary>
        /// Subscribes to every view event and both model events and builds the analytics tracker
        /// from this view.
        /// </summary>
        public void Bind(CrossPromoView crossPromoView)
        {
            _view = crossPromoView;
            _view.OnDetached += Detach;
            _view.OnError += OnError;
            _view.OnClicked += OnBannerClicked;
            _view.OnPlaying += OnBannerPlaying;
            _view.OnShown += OnBannerShown;
            _view.OnHide += OnBannerHide;
            _view.OnPrepared += OnBannerPrepared;
            
            _crossPromoAnalytics = new CrossPromoAnalytics(_view);

           _model.OnCrossPromoLoaded += CrossPromoModelOnCrossPromoLoaded;
            _model.OnNoCrossPromo += CrossPromoModelOnNoCrossPromo;
        }

        /// <summary>
        /// Only clears the view reference; the model subscriptions stay, but each handler that
        /// checks _view then does nothing.
        /// </summary>
        public void Detach()
        {
            _view = null;
        }

        /// <summary>
        /// Moving to the next banner makes the model fire OnCrossPromoLoaded again, which loads
        /// that banner here when it may be shown.
        /// </summary>
        private void OnBannerHide()
        {
            _model.NextBanner();
        }

        private void OnBannerPrepared()
        {
            if (_view == null) return;
            StartPlaying();
        }

        private void OnBannerShown()
        {
            // Raises the model's impression and repeat counters before tracking, so CanShowBanner
            // sees this showing on the next load.
            _model.OnBannerImpression();
            _crossPromoAnalytics?.TrackImpression(_model.CurrentBanner.Value, _view?.Placement);
        }

        private void StartPlaying()
        {
            if (_view == null) return;
            _view.StartPlaying();
        }

        public void OnError(string message)
        {
            // The model drops the failing banner and picks another, or reports that none is left,
            // which hides the view.
            _model.OnBannerError();
        }

        public void OnBannerClicked()
        {
            _model.OnBannerClicked();
            _crossPromoAnalytics?.TrackBannerClickedEvent(_model.CurrentBanner.Value, _view?.Placement);
        }

        private void CrossPromoModelOnCrossPromoLoaded(CrossPromoBanner crossPromoBanner)
        {
            if (_view == null) return;

            // The limits are read from the model's current data, which is the banner just passed
            // in.
            if (CanShowBanner)
            {
                _view.LoadBanner(crossPromoBanner);
            }
        }

        private void CrossPromoModelOnNoCrossPromo()
        {
            if (_view != null)
            {
                _view.Hide();
            }
        }

        public void OnBannerPlaying()
        {
            if (_view == null) return;
            // Show raises OnShown, so an impression is counted only once playback has started.
            _view.Show();
        }
    }
}
