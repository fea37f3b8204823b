/*
 * Binds two native functions linked into the player binary through "__Internal".
 */
using System.Runtime.InteropServices;

public class NativeCalls
{
    
    [DllImport("__Internal")]
    public static extern void ProGameStarted(int userId);

    [DllImport("__Internal")]
    public static extern void FirstProGame(int userId);
}
