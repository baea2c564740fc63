// Stand-in for AppMetrica's (Yandex Metrica) Unity plugin: the game only imports the namespace Com.YandexMetrica and calls nothing in it.
namespace Com.YandexMetrica
{
    internal static class Imported { }
}
