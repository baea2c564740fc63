namespace Dialogs.Enums
{
    /// <summary>
    /// Default is 0 and thus the value of an unset DialogType.
    /// </summary>
    public enum DialogType
    {
        //где Уид префаба диалога определяется параметром, в конфиге  DialogData, здесь только тип диалога
        Default, // пример диалога
        Telephone, //2 типа пример - телефонный разговор
    }
}
