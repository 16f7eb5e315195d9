/// <summary>
/// Kinds of analytics events, from achievements and purchases to searches and views.
/// </summary>
public enum FireEventType
{
    Achievement,
    AddToCart,
    AddToWishList,
    CheckoutStart,
    LevelComplete,
    Purchase,
    Rating,
    RegistrationComplete,
    Search,
    TutorialComplete,
    View
}
