using System.Collections.Generic;

namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs
{
    /// <summary>
    /// Esta clase sirve para almacenar la información asociada a un ObjetoVO.
    /// Almacena también la relación inversa al ObjetoVO, que no existe en el SAP.
    /// Almacena también las políticas de propagación (adición, actualización y borrado) del ObjetoVO.
    /// Almacena también las propiedades asociadas a un ObjetoVO.
    /// </summary>
    public class ObjetoVO
    {
        /// <summary>
        /// Código del objeto que hará el proceso.
        /// </summary>
        private string codigo;
        /// <summary>
        /// Nombre de la propiedad que hará el proceso.
        /// </summary>
        private string nombre;
        /// <summary>
        /// Descripción de la propiedad del objeto que hará el proceso.
        /// </summary>
        private string descripcion;
        /// <summary>
        /// Estado de sincronización del objeto que hará el proceso.
        /// </summary>
        private bool estado;
        /// <summary>
        /// Tipo de objeto del mapa objeto a mapear.
        /// </summary>
        private TipoObjetoVO tipoobjeto;
        /// <summary>
        /// Objeto que hará el mapa.
        /// </summary>
        private ObjetoVO objetocorrespondiente;
        /// <summary>
        /// Indica si se debe o no adicionar el objeto origen al destino.
        /// </summary>
        private bool adicionar;
        /// <summary>
        /// Indica si se debe o no actualizar el objeto origen al destino.
        /// </summary>
        private bool actualizar;
        /// <summary>
        /// Indica si se debe o no borrar el objeto origen al destino.
        /// </summary>
        private bool borrar;

        /// <summary>
        /// No constructor default is set, so Nivel, Padre, CodigoRelacion and ObjetoCorrespondiente
        /// start as null.
        /// </summary>
        private string nivel;

        private string padre;

        private string codigorelacion;

        private string nombrecompleto;

        private bool esplantilla;

        /// <summary>
        /// Lista de propiedades que posee el objeto a mapear.
        /// </summary>
        private Dictionary<string, PropiedadVO> propiedades;

        private int numerolinea;

        /// <summary>
        /// Código del objeto que hará el proceso.
        /// </summary>
        public string Codigo
        {
            get { return this.codigo; }
            set { this.codigo = value; }
        }

        /// <summary>
        /// Nombre de la propiedad que hará el proceso.
        /// </summary>
        public string Nombre
        {
            get { return this.nombre; }
            set { this.nombre = value; }
        }

        /// <summary>
        /// Descripción de la propiedad del objeto que hará el proceso.
        /// </summary>
        public string Descripcion
        {
            get { return this.descripcion; }
            set { this.descripcion = value; }
        }

        /// <summary>
        /// Estado de sincronización del objeto que hará el proceso.
        /// </summary>
        public bool Estado
        {
            get { return this.estado; }
            set { this.estado = value; }
        }

        /// <summary>
        /// Tipo de objeto del mapa objeto a mapear.
        /// </summary>
        public TipoObjetoVO TipoObjeto
        {
            get { return this.tipoobjeto; }
            set { this.tipoobjeto = value; }
        }

        /// <summary>
        /// Objeto que hará el mapa.
        /// </summary>
        public ObjetoVO ObjetoCorrespondiente
        {
            get { return this.objetocorrespondiente; }
            set { this.objetocorrespondiente = value; }
        }

        /// <summary>
        /// Lista de propiedades que posee el objeto a mapear.
        /// </summary>
        public Dictionary<string, PropiedadVO> Propiedades
        {
            get { return this.propiedades; }
            set { this.propiedades = value; }
        }

        /// <summary>
        /// Indica si se debe o no adicionar el objeto origen al destino.
        /// </summary>
        public bool Adicionar
        {
            get { return adicionar; }
            set { adicionar = value; }
        }

        /// <summary>
        /// Indica si se debe o no actualizar el objeto origen al destino.
        /// </summary>
        public bool Actualizar
        {
            get { return actualizar; }
            set { actualizar = value; }
        }

        /// <summary>
        /// Indica si se debe o no borrar el objeto origen al destino.
        /// </summary>
        public bool Borrar
        {
            get { return borrar; }
            set { borrar = value; }
        }

        public string Nivel
        {
            get { return nivel; }
            set { nivel = value; }
        }

        public string Padre
        {
            get { return padre; }
            set { padre = value; }
        }

        public string CodigoRelacion
        {
            get { return codigorelacion; }
            set { codigorelacion = value; }
        }

        public string NombreCompleto
        {
            get { return nombrecompleto; }
            set { nombrecompleto = value; }
        }

        public bool EsPlantilla
        {
            get { return esplantilla; }
            set { esplantilla = value; }
        }

        public int NumeroLinea {
            get { return numerolinea; }
            set { numerolinea = value; }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public ObjetoVO()
        {
            Codigo = "";
            Nombre = "";
            Descripcion = "";
            Estado = false;
            // TipoObjeto and Propiedades are always created, so Copiar and callers can use them
            // without null checks. The booleans start false and NumeroLinea starts at 0.
            TipoObjeto = new TipoObjetoVO();
            Propiedades = new Dictionary<string, PropiedadVO>();
            NombreCompleto = "";
            
        }

        /// <summary>
        /// Método que se dedicará a copiar la estructura de un objeto, el array de objetos dependientes no se copia.
        /// </summary>
        /// <returns>Un nuevo objeto con la estructura del objeto y copias de sus propiedades</returns>
        public ObjetoVO Copiar()
        {
            // Codigo, Descripcion, Estado, CodigoRelacion, EsPlantilla and NumeroLinea are not
            // copied. In the copy they keep the constructor defaults, for example an empty Codigo
            // and a NumeroLinea of 0.
            ObjetoVO wObj = new ObjetoVO();
            wObj.Nivel = Nivel;
            wObj.Nombre = Nombre;
            // This copies the reference, so the copy and the source point to the same
            // corresponding object.
            wObj.ObjetoCorrespondiente = ObjetoCorrespondiente;
            wObj.Padre = Padre;
            wObj.NombreCompleto = NombreCompleto;
            // This replaces the TipoObjetoVO the constructor created with the source's own
            // instance, which is then shared by both.
            wObj.TipoObjeto = TipoObjeto;
            wObj.Adicionar = Adicionar;
            wObj.Actualizar = Actualizar;
            wObj.Borrar = Borrar;
            PropiedadVO wProp;
            // Throws NullReferenceException if Propiedades was set to null. An empty dictionary
            // gives a copy with no properties.
            foreach (KeyValuePair<string, PropiedadVO> par in Propiedades)
            {
                // Each property gets a new PropiedadVO, so editing the copy's properties leaves
                // the source untouched. Only the six fields below are carried over.
                wProp = new PropiedadVO();
                wProp.Nombre = par.Value.Nombre;
                wProp.Obligatorio = par.Value.Obligatorio;
                // PropiedadAsociada is assigned, not duplicated, so it remains shared with the
                // source property.
                wProp.PropiedadAsociada = par.Value.PropiedadAsociada;
                wProp.Tipo = par.Value.Tipo;
                wProp.TipoPropiedad = par.Value.TipoPropiedad;
                wProp.ValorDefecto = par.Value.ValorDefecto;
                // The keys come from the source dictionary, so they are unique and Add cannot
                // throw for a duplicate.
                wObj.Propiedades.Add(par.Key, wProp);
                wProp = null;
            }

            return wObj;
        }
    }
}
