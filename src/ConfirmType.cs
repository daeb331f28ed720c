public enum ConfirmType
{
    Lottory,
    BuyDiamond,
    BuyGold
}
