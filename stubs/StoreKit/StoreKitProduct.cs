// Stand-in for the prime31 StoreKit plug-in (iOS): StoreKitProduct, which the game only names as a list element type.
public class StoreKitProduct
{
}
