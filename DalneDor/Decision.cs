/*
 * Lists the three answers to a review prompt; numbering starts at 1, so default(Decision), which
 * is 0, matches none of them.
 */
namespace DalneDor 
{
    public enum Decision
    {
        Review_Don =1,
        Remind_Me_Later=2,
        No_Thnks =3
    }
       
 }
