/// <summary>
/// Store operations a purchase backend must provide; results come back outside these void calls.
/// </summary>
public interface IPurchase
{

    // Use this method to get product information from the purchase service.
    // This will also refresh the validity of the products.
    void getProducts();

    // Use this method to purchase a unit. 
    void purchase(string name);

    // Use this method to restore purchases. These products can be restored if they are one time in-apps 
    // or a cumulative type.
    void restore();

    // This method will query the purchase service to refresh which items are available for purchase 
    void refresh();
}
