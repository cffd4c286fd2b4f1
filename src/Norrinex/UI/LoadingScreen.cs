using TMPro;

namespace Norrinex.UI
{
    /// <summary>
    /// Covers the screen while the first arena of a match loads, then asks for any button; the lobby starts the match.
    /// </summary>
    public class LoadingScreen : MenuController
    {
        public TextMeshProUGUI StatusText;

        public override void Start()
        {
            base.Start();

            Singleton<EventManager>.Instance.Subscribe<ShowLoadingScreenEvent>((ShowLoadingScreenEvent eventArguments) =>
            {
                StatusText.text = _localizationSingleton.LanguagePack.Loading;
                Show();
            });
            Singleton<EventManager>.Instance.Subscribe<ArenaLoadCompleteEvent>((ArenaLoadCompleteEvent eventArguments) => { StatusText.text = _localizationSingleton.LanguagePack.PressAnyButton; });
            Singleton<EventManager>.Instance.Subscribe<StartNewMatchEvent>((StartNewMatchEvent eventArguments) => { Hide(); });
        }

        public override void Tick()
        {
        }
    }
}
