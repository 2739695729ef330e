using System.Collections.Generic;

namespace AGE
{
    /// <summary>
    /// Cadastro de clientes, fazendas e talhões (CFT.json)
    /// </summary>
    public class CFT
    {
        public List<Client> CLIENTS { get; set; } = new List<Client>();
    }
}
