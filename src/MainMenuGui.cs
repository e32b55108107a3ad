/// <summary>
/// The main menu GUI that exposes various control functions.
/// </summary>
public class MainMenuGui : GuiBehaviour<MainMenuGui> {
}
