/*
 * Screens where a banner can appear, numbered explicitly from 1 to 5.
 */
namespace DefaultNamespace
{
    public enum BannerPlace
    {
        Loading = 1,
        Map = 2,
        Settings = 3,
        Death = 4,
        QuitGame = 5
    }
}
