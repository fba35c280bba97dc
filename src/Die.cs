/*
 * Builds a localized death chat message for each death type through JLang, naming the killed
 * player and, for attacks, the killer.
 */
using System;
public static class Die
{
    public enum Type
    {
        OnAttacked,
        Fall
    }
    public static string GetChatMsg(Die.Type _type, string _killed, string _killer = "")
    {
        switch (_type)
        {
            case Type.OnAttacked:
                var cm_en = $"{_killer} punished {_killed}.";
                var cm_kor = $"{_killer}이 {_killed}을 처치했습니다.";
                return JLang.Get(cm_kor, cm_en);
            case Type.Fall:
                cm_en = $"{_killed} falled.";
                cm_kor = $"{_killed}가 낙사했습니다.";
                return JLang.Get(cm_kor, cm_en);
            default:
                // Unknown types get a fixed English text whatever the locale.
                return $"undefined death";
        }
    }
}
