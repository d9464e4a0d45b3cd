// Stand-in for SAP Business One's DI API (SAPbobsCOM): three business objects, shaped as the DI API
// shapes them (interface IX with the properties, interface X : IX), for the reflection of the DAOs.
using System;

namespace SAPbobsCOM
{
    public enum BoDocumentTypes { dDocument_Items, dDocument_Service }

    public enum BoCardTypes { cCustomer, cSupplier, cLid }

    public enum BoItemTypes { itItems, itLabor, itTravel }

    public interface IUserFields { }

    public interface UserFields : IUserFields { }

    /// <summary>
    /// These interfaces carry only a few properties and none of the methods such as Add, Update or
    /// GetByKey that the DI API's Documents, BusinessPartners and Items objects provide.
    /// </summary>
    public interface IDocuments
    {
        int DocEntry { get; }
        string CardCode { get; set; }
        DateTime DocDate { get; set; }
        double DocTotal { get; set; }
        BoDocumentTypes DocType { get; set; }
        Document_Lines Lines { get; }
        AddressExtension AddressExtension { get; }
        UserFields UserFields { get; }
    }

    public interface Documents : IDocuments { }

    public interface IDocument_Lines
    {
        string ItemCode { get; set; }
        double Quantity { get; set; }
        double Price { get; set; }
        UserFields UserFields { get; }
        void SetCurrentLine(int LineNum);
    }

    public interface Document_Lines : IDocument_Lines { }

    public interface IAddressExtension
    {
        string ShipToStreet { get; set; }
        string ShipToCity { get; set; }
    }

    public interface AddressExtension : IAddressExtension { }

    public interface IBusinessPartners
    {
        string CardCode { get; set; }
        string CardName { get; set; }
        BoCardTypes CardType { get; set; }
        double CreditLimit { get; set; }
        ContactEmployees ContactEmployees { get; }
        UserFields UserFields { get; }
    }

    public interface BusinessPartners : IBusinessPartners { }

    public interface IContactEmployees
    {
        string Name { get; set; }
        string E_Mail { get; set; }
        void SetCurrentLine(int LineNum);
    }

    public interface ContactEmployees : IContactEmployees { }

    public interface IItems
    {
        string ItemCode { get; set; }
        string ItemName { get; set; }
        BoItemTypes ItemType { get; set; }
        DateTime ValidFrom { get; set; }
        UserFields UserFields { get; }
    }

    public interface Items : IItems { }
}
