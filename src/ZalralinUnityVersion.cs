/// <summary>
/// Exposes a hard-coded version string through one static method.
/// </summary>
public class ZalralinUnityVersion {

	public static string VersionString(){
		// Every call returns this same literal.
		return "21.0.12";
	}

}
