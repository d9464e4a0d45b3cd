/*
 * Describes a data source: its code, name, description, connection string, a connected flag, and
 * the ObjetoVO entries it exposes, keyed by string.
 */
using System;
using System.Collections.Generic;


namespace com.brimerel.lanbeVex.SAP.Componentes.Integracion.Modelo.VOs {
    public class OrigenDatosVO {
        private String codigo;
        private String nombre;
        private String descripcion;
        private String cadenaconexion;
        private bool conectado;
        private Dictionary<string, ObjetoVO> objetos;

        public String Codigo {
            get { return codigo; }
            set { codigo = value; }
        }
        public String Nombre {
            get { return nombre; }
            set { nombre = value; }
        }
        public String Descripcion {
            get { return descripcion; }
            set { descripcion = value; }
        }

        public String CadenaConexion{
            get { return cadenaconexion; }
            set { cadenaconexion = value; }
        }

        public bool Conectado{
            get { return conectado; }
            set{ conectado = value; }
        }

        public Dictionary<string, ObjetoVO> Objetos {
            get { return objetos; }
            set { objetos = value; }
        }
        /// <summary>
        /// Every string starts empty and Objetos starts as an empty dictionary, so a new instance
        /// can be read or filled without null checks until a setter assigns null. Conectado keeps
        /// its default of false.
        /// </summary>
        public OrigenDatosVO() {
            this.Codigo = "";
            this.Nombre = "";
            this.Descripcion = "";
            this.CadenaConexion = "";
            this.Objetos = new Dictionary<string, ObjetoVO>();
        }


     }
}
