namespace Telerik.Examples.Data
{
    /// <summary>
    /// The answer of a movie query, handed to a MoviesContextDeliveredCallback. No example of
    /// this program queries movies online (the jump list reads them from Data/NetFlixTop50.xml).
    /// </summary>
    public class MoviesQueryContext
    {
    }
}
