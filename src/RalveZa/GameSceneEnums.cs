/*
 * Keys for each scene's injection binder and context view, and the kinds of game scene.
 */
namespace RalveZa
{
public enum GameSceneInjection {
    INJECTION_BINDER,
    CONTEXT_VIEW,
    MAIN_INJECTION_BINDER,
    MAIN_CONTEXT_VIEW,
    UI_INJECTION_BINDER,
    UI_CONTEXT_VIEW,
    HUD_INJECTION_BINDER,
    HUD_CONTEXT_VIEW,
    MATCH_INJECTION_BINDER,
    MATCH_CONTEXT_VIEW,
}

/// <summary>
/// The scene kinds: main, empty, match, UI and intro.
/// </summary>
public enum GameSceneType {
    MAIN,
    EMPTY,
    MATCH,
    UI,
    INTRO,
}
}
