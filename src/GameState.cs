/// <summary>
/// The high level states of the game: behind the panels, or playing.
/// </summary>
public enum GameState { MENU, GAME }
