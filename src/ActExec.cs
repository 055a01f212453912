/// <summary>
/// ActMode が呼ぶ実行デリゲート
/// </summary>
public delegate void ActExec<T>(T mode, ActMode.eActID act);
