using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StoreTests
{
	[Fact]
	public void StartUpShowsEachPriceWithItsCurrency()
	{
		using Scene scene = new Scene();
		PauseMenu menu = scene.main.pause_menu;
		Assert.Equal("0.99USD", menu.price_money0.text);
		Assert.Equal("9.99USD", menu.price_money4.text);
		Assert.Equal("1.99USD", menu.price_ads.text);
	}
}
