/*
 * An empty view model with no state; its constructor does nothing.
 */
using Jackpot;

public class MultiAreaListViewModel
{
  public MultiAreaListViewModel()
  {
  }
}
