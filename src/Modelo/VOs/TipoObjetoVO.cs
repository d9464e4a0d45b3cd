/*
 * Names an object type by short name, full name and a type string, all of which start as "". It
 * also nests the TiposObjetos enum.
 */
using System;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs
{
    public class TipoObjetoVO
    {
        private String nombre;
        private String nombrecompleto;
        private String tipoobjeto;

        public String Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        public String NombreCompleto
        {
            get { return nombrecompleto; }
            set { nombrecompleto = value; }
        }

        /// <summary>
        /// TipoObjeto is stored as text and is not tied to the TiposObjetos enum here.
        /// </summary>
        public String TipoObjeto
        {
            get { return tipoobjeto; }
            set { tipoobjeto = value; }
        }

        public TipoObjetoVO()
        {
            Nombre = "";
            NombreCompleto = "";
            TipoObjeto = "";
        }

        /// <summary>
        /// Values are numbered from 0: Objeto is 0, TablaUsuario 1 and Tabla 2.
        /// </summary>
        public enum TiposObjetos
        {
            Objeto,
            TablaUsuario,
            Tabla
        }
    }
}
