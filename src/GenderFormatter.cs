using Peldaria;

/// <summary>The one-letter form of a gender used in model names ("[C] M_3_10021_P").</summary>
public static class GenderFormatter
{
	public static string ToInitial(Gender gender)
	{
		switch (gender) {
		case Gender.male:
			return "M";
		case Gender.female:
			return "F";
		case Gender.intergender:
			return "I";
		default:
			return string.Empty;
		}
	}
}
