/*
 * Uses reflection over the interfaces of SAP Business One DI API types to describe an object's
 * members. It lists plain-valued properties, reads user-defined fields from the connected company,
 * and builds nested object properties into a tree of TipoPropiedadVO. Type names are resolved with
 * Type.GetType, so a name it cannot resolve yields null and the following GetInterfaces call
 * throws. FiltrarPropiedades and ValidarTipo split property types into scalar values and objects
 * worth descending into. CargarCamposUsuario needs ConexionVO.Compania to be connected before it
 * is called.
 */
using com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs;
using SAPbobsCOM;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.DAOs
{
    public class TipoPropiedadDAO
    {

        /// <summary>
        /// Returns true as soon as any property on any interface of the named type has a type named
        /// UserFields. Only the interfaces' properties are inspected, not members declared on the
        /// type itself.
        /// </summary>
        public static Boolean ContieneCamposUsuario(string unObjeto)
        {
            try
            {
                Type[] unasInterfaces = Type.GetType(unObjeto).GetInterfaces();
                foreach (Type unaInterfaz in unasInterfaces)
                {
                    PropertyInfo[] unaListaPropiedades = unaInterfaz.GetProperties();
                    foreach (PropertyInfo PropiedadInterfaz in unaListaPropiedades)
                    {
                        if (PropiedadInterfaz.PropertyType.Name.Equals("UserFields"))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metodo para realizar la consulta de propiedades de un objeto
        /// </summary>
        /// <param name="unObjeto"> Objeto al que se realiza la busqueda de campos</param>
        /// <returns> Retorna una lista de objetos</returns>
        public static List<TipoPropiedadVO> ConsultarPropiedades(TipoObjetoVO unObjeto)
        {
            // Walks every interface of the type named in NombreCompleto and keeps properties with
            // scalar, Bo-prefixed or Enum-suffixed types. A property declared on more than one
            // interface is added once per interface.
            TipoPropiedadVO unaPropiedad;
            List<TipoPropiedadVO> unaLista = new List<TipoPropiedadVO>();
            Type[] unaListaDeInterfaces;
            try
            {
                //Lista de todas las propiedades de la cabecera
                unaListaDeInterfaces = Type.GetType(unObjeto.NombreCompleto).GetInterfaces();
                foreach (Type unaInterfaz in unaListaDeInterfaces)
                {
                    //Filtrar por tipo y propiedades
                    PropertyInfo[] unaListaPropiedades = unaInterfaz.GetProperties();
                    foreach (PropertyInfo PropiedadInterfaz in unaListaPropiedades)
                    {
                        // For example, a property of type String or BoYesNoEnum is kept. A
                        // property of type UserFields fails all three tests and is skipped.
                        if (FiltrarPropiedades(PropiedadInterfaz.PropertyType.Name) ||
                            PropiedadInterfaz.PropertyType.Name.StartsWith("Bo") ||
                            PropiedadInterfaz.PropertyType.Name.EndsWith("Enum"))
                        {
                            unaPropiedad = new TipoPropiedadVO();
                            unaPropiedad.Nombre = PropiedadInterfaz.Name;
                            // Only the short type name is stored here, whereas the
                            // dependent-object methods store the assembly-qualified name.
                            unaPropiedad.Tipo.Nombre = PropiedadInterfaz.PropertyType.Name;
                            unaPropiedad.TipoPropiedad = TipoPropiedadVO.TiposObjetos.Propiedad.ToString();
                            unaLista.Add(unaPropiedad);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return unaLista;
        }

        /// <summary>
        /// Lists the fields of the user table "@" + Nombre through the DI API bridge object. The
        /// first column of each row becomes an entry of kind CampoUsuario. An empty result gives an
        /// empty list.
        /// </summary>
        public static List<TipoPropiedadVO> CargarCamposUsuario(TipoObjetoVO unObjeto)
        {
            List<TipoPropiedadVO> unaLista = new List<TipoPropiedadVO>();
            Recordset unRecordSet = (Recordset)ConexionVO.Compania.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            SBObob unObjetoSBO = (SBObob)ConexionVO.Compania.GetBusinessObject(BoObjectTypes.BoBridge);
            try
            {
                // GetTableFieldList returns a new recordset that replaces this one, so the one
                // created earlier is released first. The finally block releases the replacement
                // and the bridge object.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(unRecordSet);
                // For example, Nombre "CLIENTES" queries the table "@CLIENTES".
                unRecordSet = unObjetoSBO.GetTableFieldList("@" + unObjeto.Nombre);
                unRecordSet.MoveFirst();
                while (!unRecordSet.EoF)
                {
                    TipoPropiedadVO unTipoPropiedad = new TipoPropiedadVO();
                    SAPbobsCOM.Field unCampo = unRecordSet.Fields.Item(0);
                    unTipoPropiedad.Nombre = unCampo.Value.ToString();
                    // The type recorded is that of the result set's first column, not a value read
                    // from the row.
                    unTipoPropiedad.Tipo.Nombre = unCampo.Type.ToString();
                    unTipoPropiedad.TipoPropiedad =  TipoPropiedadVO.TiposObjetos.CampoUsuario.ToString();
                    unaLista.Add(unTipoPropiedad);
                    unRecordSet.MoveNext();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(unRecordSet);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(unObjetoSBO);
            }
            return unaLista;
        }


        /// <summary>
        /// Metodo que filtra las propiedades que son aptas para usar
        /// </summary>
        public static Boolean FiltrarPropiedades(string unValor)
        {
            // Only the five scalar names return true. DataBrowser, UserFields and every other name
            // return false, so those two cases only make the exclusion explicit.
            Boolean esApto = false;

            switch (unValor)
            {
                case "String":
                    esApto = true;
                    break;
                case "Int32":
                    esApto = true;
                    break;
                case "Double":
                    esApto = true;
                    break;
                case "Decimal":
                    esApto = true;
                    break;
                case "DateTime":
                    esApto = true;
                    break;
                case "DataBrowser":
                    esApto = false;
                    break;
                case "UserFields":
                    esApto = false;
                    break;
                default:
                    break;
            }

            return esApto;
        }

        /// <summary>
        /// Builds a tree by reflection. Each property of the type named in Tipo.Nombre whose type
        /// ValidarTipo accepts and which is not an enum becomes a child in unObjeto.Lista with a
        /// dotted path name. The method then recurses into that child using the child's
        /// assembly-qualified type name. It returns unObjeto itself, mutated, and recursion
        /// continues until a type has no qualifying properties.
        /// </summary>
        public static TipoPropiedadVO ConsultarObjetosDependientesCadenaCompleta(TipoPropiedadVO unObjeto)
        {
            Type[] unaListaDeInterfaces;
            // unContador indexes the child just added, which holds only if Lista is empty on
            // entry. With an empty list, the first child is at 0, the second at 1, and so on.
            int unContador = 0;
            //Lista de todas las propiedades de la cabecera
            unaListaDeInterfaces = Type.GetType(unObjeto.Tipo.Nombre).GetInterfaces();
            TipoPropiedadVO unaPropiedad;
            bool noEsEnum = true;
            foreach (Type unaInterfaz in unaListaDeInterfaces)
            {
                PropertyInfo[] unaListaPropiedades = unaInterfaz.GetProperties();
                foreach (PropertyInfo PropiedadInterfaz in unaListaPropiedades)
                {
                    if (ValidarTipo(PropiedadInterfaz.PropertyType.Name))
                    {
                        // Interfaces have a null BaseType, so interface-typed properties skip the
                        // enum test. Enum types have System.Enum as their base, whose Name is
                        // "Enum".
                        if (PropiedadInterfaz.PropertyType.BaseType != null)
                        {
                            if (PropiedadInterfaz.PropertyType.BaseType.Name.Equals("Enum"))
                            {
                                noEsEnum = false;
                            }
                        }
                        if (noEsEnum)
                        {
                            unaPropiedad = new TipoPropiedadVO();
                            // For example, object "Documents" with property "Lines" yields
                            // "Documents.Lines", and that child's own children become
                            // "Documents.Lines.X".
                            unaPropiedad.Nombre = unObjeto.Nombre + "." + PropiedadInterfaz.Name;
                            // The short type name goes into ExpresionRegular here, while
                            // ConsultarObjetosDependientes puts it in NombrePropiedad.
                            unaPropiedad.Tipo.ExpresionRegular = PropiedadInterfaz.PropertyType.Name;
                            // The assembly-qualified name lets the recursive Type.GetType resolve
                            // the type outside the calling assembly.
                            unaPropiedad.Tipo.Nombre = PropiedadInterfaz.PropertyType.AssemblyQualifiedName;
                            unaPropiedad.TipoPropiedad = TipoPropiedadVO.TiposObjetos.Objeto.ToString();
                            unObjeto.Lista.Add(unaPropiedad);
                            ConsultarObjetosDependientesCadenaCompleta(unObjeto.Lista[unContador]);
                            unContador++;
                        }
                        // Reset so the next property is tested for enum afresh.
                        noEsEnum = true;
                    }
                }
            }
            return unObjeto;
        }

        /// <summary>
        /// Builds the same tree as ConsultarObjetosDependientesCadenaCompleta, and also flags
        /// children whose type behaves as a line collection. It returns unObjeto, mutated.
        /// </summary>
        public static TipoPropiedadVO ConsultarObjetosDependientes(TipoPropiedadVO unObjeto)
        {
            Type[] unaListaDeInterfaces;
            int unContador = 0;
            //Lista de todas las propiedades de la cabecera
            unaListaDeInterfaces = Type.GetType(unObjeto.Tipo.Nombre).GetInterfaces();
            TipoPropiedadVO unaPropiedad;
            bool noEsEnum = true;
            foreach (Type unaInterfaz in unaListaDeInterfaces)
            {
                PropertyInfo[] unaListaPropiedades = unaInterfaz.GetProperties();
                foreach (PropertyInfo PropiedadInterfaz in unaListaPropiedades)
                {
                    if (ValidarTipo(PropiedadInterfaz.PropertyType.Name))
                    {
                        if (PropiedadInterfaz.PropertyType.BaseType != null)
                        {
                            if (PropiedadInterfaz.PropertyType.BaseType.Name.Equals("Enum"))
                            {
                                noEsEnum = false;
                            }
                        }
                        if (noEsEnum)
                        {
                            unaPropiedad = new TipoPropiedadVO();
                            unaPropiedad.Nombre = unObjeto.Nombre + "." + PropiedadInterfaz.Name;
                            unaPropiedad.Tipo.NombrePropiedad = PropiedadInterfaz.PropertyType.Name;
                            // A child counts as lines when its type implements an interface named
                            // "I" plus its type name that declares SetCurrentLine. The ?. turns a
                            // missing interface into null, so EsLineas becomes false.
                            MethodInfo establecerLinea = Type.GetType(PropiedadInterfaz.PropertyType.AssemblyQualifiedName).
                            GetInterface("I" + PropiedadInterfaz.PropertyType.Name)?.GetMethod("SetCurrentLine");
                            unaPropiedad.EsLineas = establecerLinea != null; 
                            unaPropiedad.Tipo.Nombre = PropiedadInterfaz.PropertyType.AssemblyQualifiedName;
                            unaPropiedad.TipoPropiedad = TipoPropiedadVO.TiposObjetos.Objeto.ToString();
                            unObjeto.Lista.Add(unaPropiedad);
                            // Recurses into the child just added, relying on Lista being empty on
                            // entry so that unContador matches its index.
                            ConsultarObjetosDependientes(unObjeto.Lista[unContador]);
                            unContador++;
                        }
                        noEsEnum = true;
                    }
                }
            }
            return unObjeto;
        }

        public static Boolean ValidarTipo(string unValor)
        {
            // Defaults to true, so any type name other than the seven listed counts as an object
            // to descend into. Enums are not excluded here; callers check BaseType separately.
            Boolean esApto = true;

            switch (unValor)
            {
                case "String":
                    esApto = false;
                    break;
                case "Int32":
                    esApto = false;
                    break;
                case "Double":
                    esApto = false;
                    break;
                case "Decimal":
                    esApto = false;
                    break;
                case "DateTime":
                    esApto = false;
                    break;
                case "DataBrowser":
                    esApto = false;
                    break;
                case "UserFields":
                    esApto = false;
                    break;
                default:
                    break;
            }

            return esApto;
        }
    }
}
