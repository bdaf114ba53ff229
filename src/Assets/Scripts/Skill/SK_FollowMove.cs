/// <summary>
/// A skill type with no fields or behaviour of its own.
/// </summary>
public class SK_FollowMove : Skill
{

}
