using UnityEngine;

public class GameSetting
{
    public static string IAP_Currency = "USD";
    // Default prices until the store answers: 5, 45, 100 gems; 2500, 4500, 10000 coins; kitchen, restaurant, megachef packs; starter pack; lives upgrade.
    public static string[] localPriceArray = { "0.99", "4.99", "9.99", "1.99", "3.99", "7.99", "19.99", "49.99", "99.99", "2.99", "5.99" };
    public static int Num_Levels = 1;
    public static int Round_Pan_Num;
    public static int Dish_Bugger_Num;
    public static int Square_Pan_Num;
    public static int Dish_Hotdog_Num;

    public static void showNoInternetPopup()
    {
        Object.Instantiate(Resources.Load("NoInternetPopup"));
    }
}
