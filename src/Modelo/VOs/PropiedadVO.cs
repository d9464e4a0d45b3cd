/*
 * Describes one configurable property: code, name, description, length, state, type, kind, default
 * value, a linked property, a required flag and a current value. The constructor sets the strings
 * to "" and creates TipoVO and TipoPropiedadVO, so reading them never gives null. Longitud starts
 * at 0 and PropiedadAsociada stays null.
 */
using System;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs
{
    public class PropiedadVO
    {
        private string codigo;
        private string nombre;
        private string descripcion;
        private int longitud;
        private bool estado;

        private TipoVO tipo;
        private TipoPropiedadVO tipopropiedad;

        private String valordefecto;
        /// <summary>
        /// Points to another PropiedadVO of the same class, and a chain of links ends at a null.
        /// </summary>
        private PropiedadVO propiedadasociada;

        /// <summary>
        /// The required flag is kept as a string, not a bool, so its meaning depends on the text
        /// callers store.
        /// </summary>
        private String obligatorio;
        /// <summary>
        /// The value is typed as object and starts as an empty string, not null.
        /// </summary>
        private object valor;

        public string Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }

        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        public string Descripcion
        {
            get { return descripcion; }
            set { descripcion = value; }
        }

        public int Longitud
        {
            get { return longitud; }
            set { longitud = value; }
        }

        public bool Estado
        {
            get { return estado; }
            set { estado = value; }
        }

        public TipoVO Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }

        public TipoPropiedadVO TipoPropiedad
        {
            get { return tipopropiedad; }
            set { tipopropiedad = value; }
        }

        public String ValorDefecto
        {
            get { return valordefecto; }
            set { valordefecto = value; }
        }

        public PropiedadVO PropiedadAsociada
        {
            get { return propiedadasociada; }
            set { propiedadasociada = value; }
        }

        public String Obligatorio
        {
            get { return obligatorio; }
            set { obligatorio = value; }
        }

        public Object Valor
        {
            get { return valor; }
            set { valor = value; }
        }

        public PropiedadVO()
        {
            Codigo = "";
            Nombre = "";
            Descripcion = "";
            Estado = false;
            Tipo = new TipoVO();
            ValorDefecto = "";
            TipoPropiedad = new TipoPropiedadVO();
            // Writes the backing fields directly, which has the same effect as the plain setters.
            obligatorio = "";
            valor = "";

        }
    }
}
