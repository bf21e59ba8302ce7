<%@ Application Language="C#" Inherits="ElreLio.MvcApplication" %>
