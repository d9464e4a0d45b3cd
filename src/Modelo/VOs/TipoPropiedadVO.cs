using System;
using System.Collections.Generic;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs
{
    /// <summary>
    /// Clase q representa el tipo de una propiedad.
    /// </summary>
    public class TipoPropiedadVO
    {
        // Enumeraciones
        #region Enumeración tipo

        /// <summary>
        /// Enumeración q contiene los tipos de propiedades q puede tener un objeto.
        /// </summary>
        public enum TiposObjetos
        {
            Propiedad, Columna, CampoUsuario, Objeto
        }

        #endregion

        // Atributos
        private String nombre;
        private String tipopropiedad;
        private TipoVO tipo;
        private bool eslineas;
        /// <summary>
        /// Child properties of the same type, so a property can nest others and form a tree.
        /// </summary>
        private List<TipoPropiedadVO> lista;

        // Propiedades
        /// <summary>Nombre del tipo.</summary>
        public String Nombre { get { return this.nombre; } set { this.nombre = value; } }
        /// <summary>Tipo de la propiedad.</summary>
        public String TipoPropiedad { get { return this.tipopropiedad; } set { this.tipopropiedad = value; } }
        /// <summary>Tipo al que pertenece la propiedad.</summary>
        public TipoVO Tipo { get { return this.tipo; } set { this.tipo = value; } }
        /// <summary>Define si la propiedad pertenece a un grupo de lineas de documento o a un objeto sencillo.</summary>
        public bool EsLineas { get { return this.eslineas; } set { this.eslineas = value; } }
        /// <summary>Lista de las propiedades.</summary>
        public List<TipoPropiedadVO> Lista { get { return this.lista; } set { this.lista = value; } }

        // Constructor
        /// <summary>
        /// Constructor por defecto.
        /// Inicializa los atributos en vacío.
        /// </summary>
        public TipoPropiedadVO()
        {
            this.nombre = "";
            this.tipopropiedad = "";
            // A fresh list per instance lets callers add children without a null check; the Lista
            // setter can still replace it, including with null.
            this.lista = new List<TipoPropiedadVO>();
            // Each instance gets its own TipoVO, so changing one property's type never alters
            // another's.
            this.tipo = new TipoVO();
            this.EsLineas = false;
        }
    }
}
