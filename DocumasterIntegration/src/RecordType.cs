namespace DocumasterIntegration
{
	/// <summary>
	/// The kind of record a document is sent as, from its DokType (see GetRecordType).
	/// </summary>
	public enum RecordType
	{
		INCOMING,
		OUTGOING,
		INTERNAL_DOC_NO_FOLLOW_UP,
		CASE_PRESENTATION,
		NONE
	}
}
