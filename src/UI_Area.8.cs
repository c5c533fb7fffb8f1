public partial class UI_Area : UIController {

    /// <summary>
    /// Places the area screen can switch to; the enum's integer values follow declaration order, so
    /// insert new entries only at the end.
    /// </summary>
    public enum Place {
        Map,
        EventSelect,
        Location,
        Friend,
        Deck,
        Coop,
        SearchNum,
        FourStar,
    }
}
