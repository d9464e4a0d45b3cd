using System;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs
{
    /// <summary>
    /// Clase q representa un tipo.
    /// </summary>
    public class TipoVO
    {
        // Atributos
        private String codigo;
        private String nombre;
        private String nombrepropiedad;
        /// <summary>
        /// Stored only as text; this class never compiles or applies the pattern.
        /// </summary>
        private String expresionregular;

        // Propiedades
        /// <summary>Código del tipo.</summary>
        public String Codigo { get { return this.codigo; } set { this.codigo = value; } }
        /// <summary>Nombre del tipo.</summary>
        public String Nombre { get { return this.nombre; } set { this.nombre = value; } }
        /// <summary>Nombre de la propiedad asociada al tipo.</summary>
        public String NombrePropiedad { get { return this.nombrepropiedad; } set { this.nombrepropiedad = value; } }
        /// <summary>Expresión regular para validar el dato digitado.</summary>
        public String ExpresionRegular { get { return this.expresionregular; } set { this.expresionregular = value; } }

        // Constructor
        /// <summary>
        /// Constructor por defecto.
        /// Inicializa los atributos en vacío.
        /// </summary>
        public TipoVO()
        {
            // The setters only assign, so this is the same as setting the fields directly; every
            // string starts empty rather than null, so callers can read them without a null check.
            this.Codigo = "";
            this.Nombre = "";
            this.NombrePropiedad = "";
            this.ExpresionRegular = "";
        }
    }
}
