/*
 * Holds a public reuse counter and a reuse flag that starts true.
 */
namespace AvatarQuiz
{
    public class AvatarReuse
    {
        public int ReuseCount;
        public bool TimeToReuse =true;

    }
}
