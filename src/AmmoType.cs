/// <summary>
/// Three ammunition categories, Pistol, Rifle and AutomaticRifle, valued 0 to 2.
/// </summary>
public enum AmmoType { Pistol, Rifle, AutomaticRifle}
