/*
 * Static build identity settings readable without an instance: company, product, bundle
 * identifier, version string and integer version code.
 */
using UnityEngine;

public class SuperConfigurator
{
    #region Public Variables

    public static string COMPANY_NAME = "Northwind Studio";
    public static string PRODUCT_NAME = "Counter Surgical Rescue Strike";
    public static string BUNDLE_IDENTIFIER = "com.norvonor.csrs";
    public static string BUNDLE_VERSION = "1.0";
    public static int BUNDLE_VERSION_CODE = 1;

    #endregion
}
