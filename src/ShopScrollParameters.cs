internal struct ShopScrollParameters
{
	public bool isLandscape;
	public tk2dUIScrollView scrollView;
	public float scrollContentOffset;
	public int cardsInRow;
}
