using System.Collections.Generic;

/// <summary>
/// The character prefabs, in the order the selection screens and the saved index use.
/// </summary>
public class CharacterList : SingletonBehavior<CharacterList> {
	public List<PlayerModel> Characters = new List<PlayerModel>();
}
