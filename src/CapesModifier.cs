/// <summary>
/// Each method overwrites all three fields at once, picking one of four cape presets: which of the
/// Dodge, Flaunt and Flourish checks act as modifiers, which get a power-up, and its label. Before
/// any call, CapeType is null and every flag is false.
/// </summary>
public class CapesModifier {
    public string CapeType;

    public CheckBooleans Modifiers;
    public CheckBooleans PowerUp;

    public void Torero() {
        Modifiers = new CheckBooleans(true, true, true);
        PowerUp = new CheckBooleans(false, false, false);
        CapeType = "TORERO";
    }
    public void Duelist() {
        Modifiers = new CheckBooleans(true, false, true);
        PowerUp = new CheckBooleans(true, false, false);
        CapeType = "DUELIST";
    }
    public void Ceremony() {
        Modifiers = new CheckBooleans(false, true, true);
        PowerUp = new CheckBooleans(false, true, false);
        CapeType = "CEREMONY";
    }

    public void Phantom() {
        Modifiers = new CheckBooleans(true, false, false);
        PowerUp = new CheckBooleans(true, false, false);
        CapeType = "PHANTOM";
    }
}

/// <summary>
/// A struct, so reading Modifiers or PowerUp yields a copy; changing that copy leaves the cape
/// unchanged.
/// </summary>
public struct CheckBooleans {
    public bool Dodge;
    public bool Flaunt;
    public bool Flourish;

    public CheckBooleans(bool getDodge, bool getFlaunt, bool getFlourish)
    {
        this.Dodge = getDodge;
        this.Flaunt = getFlaunt;
        this.Flourish = getFlourish;
    }
}
