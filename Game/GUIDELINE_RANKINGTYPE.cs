/// <summary>
/// The ranking access kinds that the access-frequency guideline counts. The ranking server has
/// one: every ranking call counts as a client access (WUNC_Core's GUIDELINE_RANKING.RANKING_CLIENT).
/// </summary>
public static class GUIDELINE_RANKINGTYPE
{
	public const int API_COMMON = 1;
}
