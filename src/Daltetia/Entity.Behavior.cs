namespace Entity.Behavior { }
