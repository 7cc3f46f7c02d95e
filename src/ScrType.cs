/// <summary>
/// Lists the part types: box, jet, gun, armor and hero.
/// </summary>
public class ScrType {

	public enum type_box { box, jet, gun, armor, hero }
}
