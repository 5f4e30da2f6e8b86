/*
 * Kinds of generic analytics record: session, tutorial completion, social login, or trigger.
 */
namespace RalveZa
{
public enum EGenericAnalyticsRecordType
{
		session,
		tutorial_completed,
		facebook_login,
		trigger,
}
}
